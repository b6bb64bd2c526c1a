// Stand-in for Unity's engine: PlayerPrefs (kept in one file in the data folder)
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, object> s_Values;

        static string FilePath { get { return Path.Combine(Application.DataFolder, FileName); } }

        /// <summary>
        /// The table is loaded from the file on first use only; after that the file is not read
        /// again until Forget clears the table.
        /// </summary>
        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return s_Values;
                foreach (var line in File.ReadAllLines(FilePath, Encoding.UTF8))
                {
                    var parts = line.Split('\t');
                    if (parts.Length != 3) continue;
                    string key = Unescape(parts[1]), value = Unescape(parts[2]);
                    switch (parts[0])
                    {
                        case "i": s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture); break;
                        case "f": s_Values[key] = float.Parse(value, CultureInfo.InvariantCulture); break;
                        default: s_Values[key] = value; break;
                    }
                }
                return s_Values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void DeleteAll() { Values.Clear(); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }

        /// <summary>
        /// Only this call writes the file, as tab-separated lines of kind, escaped key and escaped
        /// value; Unity also saves on its own when the application quits, while here HostOnly.Quit
        /// calls this.
        /// </summary>
        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var p in Values)
            {
                string kind = p.Value is int ? "i" : p.Value is float ? "f" : "s";
                string value = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(p.Value, CultureInfo.InvariantCulture);
                sb.Append(kind).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            Directory.CreateDirectory(Application.DataFolder);
            File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
        }

        internal static void Forget() { s_Values = null; }
    }
}
