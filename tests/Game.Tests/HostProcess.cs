using System;
using System.Diagnostics;
using System.IO;

namespace Game.Tests
{
    // Starts the game as a player does (the host program), on a save folder of the test's own,
    // types the commands and returns what the game printed.
    public sealed class HostProcess : IDisposable
    {
        public readonly string DataDir = Directory.CreateTempSubdirectory("rekt-test").FullName;

        // The save file: one "type<TAB>key<TAB>value" line a key (i, f or s).
        public string Prefs()
        {
            return File.ReadAllText(Path.Combine(DataDir, "PlayerPrefs.txt"));
        }

        // A save written by hand: the cloud copy of the run before is dropped, or it would be loaded over it.
        public void Save(string prefs)
        {
            File.Delete(Path.Combine(DataDir, "CloudKeyValueStore.json"));
            File.WriteAllText(Path.Combine(DataDir, "PlayerPrefs.txt"), prefs);
        }

        public string Run(params string[] commands)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.Environment["REKT_DATA_DIR"] = DataDir;
            using (Process process = Process.Start(start))
            {
                process.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
                process.StandardInput.Close();
                System.Threading.Tasks.Task<string> errors = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                if (!process.WaitForExit(300000))
                {
                    process.Kill();
                }
                output += errors.Result;
                return output;
            }
        }

        public void Dispose()
        {
            Directory.Delete(DataDir, true);
        }
    }
}
