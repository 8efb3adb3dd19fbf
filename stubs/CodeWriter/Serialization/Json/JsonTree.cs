// Plain JSON reading/writing shared by RawNode, JSONObject and the storages: objects as Dictionary<string, object>, arrays as List<object>.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace CodeWriter.Serialization.Json
{
    internal static class JsonTree
    {
        public static object Parse(string text)
        {
            using (var doc = JsonDocument.Parse(text, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
                return Convert(doc.RootElement);
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject())
                        dict[p.Name] = Convert(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (var item in e.EnumerateArray())
                        list.Add(Convert(item));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        public static string Stringify(object value)
        {
            return JsonSerializer.Serialize(value);
        }

        // A parsed value as T (numbers, strings and booleans convert invariantly); defaultValue for a missing one.
        public static T To<T>(object value, T defaultValue)
        {
            return value == null ? defaultValue : (T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
