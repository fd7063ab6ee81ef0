// Stand-in for MiniJSON: JSON text to and from Dictionary<string, object>, List<object>, long, double, string, bool and null, through System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        // Text that is not JSON gives null.
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (JsonDocument d = JsonDocument.Parse(json)) return Read(d.RootElement);
            }
            catch (JsonException) { return null; }
        }

        static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> o = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) o[p.Name] = Read(p.Value);
                    return o;
                case JsonValueKind.Array:
                    List<object> a = new List<object>();
                    foreach (JsonElement v in e.EnumerateArray()) a.Add(Read(v));
                    return a;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        public static string Serialize(object obj)
        {
            MemoryStream s = new MemoryStream();
            using (Utf8JsonWriter w = new Utf8JsonWriter(s, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(w, obj);
            return Encoding.UTF8.GetString(s.ToArray());
        }

        static void Write(Utf8JsonWriter w, object o)
        {
            switch (o)
            {
                case null: w.WriteNullValue(); break;
                case string s: w.WriteStringValue(s); break;
                case bool b: w.WriteBooleanValue(b); break;
                case char c: w.WriteStringValue(c.ToString()); break;
                // A NaN or infinite float or double makes Utf8JsonWriter throw here. MiniJSON
                // writes such a value as its text, for example NaN.
                case float f: w.WriteNumberValue(f); break;
                case double d: w.WriteNumberValue(d); break;
                case IDictionary m:
                    w.WriteStartObject();
                    foreach (DictionaryEntry p in m) { w.WritePropertyName(p.Key.ToString()); Write(w, p.Value); }
                    w.WriteEndObject();
                    break;
                case IEnumerable l:
                    w.WriteStartArray();
                    foreach (object v in l) Write(w, v);
                    w.WriteEndArray();
                    break;
                default:
                    if (o.GetType().IsPrimitive || o is decimal) w.WriteNumberValue(Convert.ToDecimal(o));
                    else w.WriteStringValue(o.ToString());
                    break;
            }
        }
    }
}
