// Stand-in for VoxelBusters' JSON helper (VoxelBusters.Utility): objects to JSON text and back
using System.Collections.Generic;
using System.Text.Json;

namespace VoxelBusters.Utility
{
    public static class JSONUtility
    {
        public static string ToJSON(object value)
        {
            return JsonSerializer.Serialize(value);
        }

        // Objects come back as Dictionary<string, object>, numbers as long or double.
        public static object FromJSON(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
                return Read(document.RootElement);
        }

        static object Read(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dictionary = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                        dictionary[property.Name] = Read(property.Value);
                    return dictionary;
                case JsonValueKind.String: return element.GetString();
                case JsonValueKind.Number: return element.TryGetInt64(out long whole) ? whole : (object)element.GetDouble();
                // Arrays, true, false and null all land here and come back as null, unlike
                // VoxelBusters' parser, which returns lists and bools for them.
                default: return null;
            }
        }
    }
}
