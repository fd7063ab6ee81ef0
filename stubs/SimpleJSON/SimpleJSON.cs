// Stand-in for SimpleJSON: a parsed JSON tree read through JSONNode, handed on to System.Text.Json.
using System;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        // Text that is not JSON gives an empty node (every key missing, Value null).
        public static JSONNode Parse(string aJSON)
        {
            try
            {
                using (JsonDocument d = JsonDocument.Parse(aJSON)) return JSONNode.Wrap(d.RootElement.Clone());
            }
            catch (Exception e) when (e is JsonException || e is ArgumentNullException) { return new JSONNode(); }
        }
    }

    public class JSONNode
    {
        internal JsonElement e;

        internal static JSONNode Wrap(JsonElement e)
        {
            return e.ValueKind == JsonValueKind.Array ? new JSONArray { e = e } : new JSONNode { e = e };
        }

        public virtual JSONNode this[string aKey]
        {
            get { return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(aKey, out JsonElement v) ? Wrap(v) : new JSONNode(); }
        }

        // A string's text, a number's or boolean's JSON text ("12", "true"), null when missing or null.
        public virtual string Value
        {
            get
            {
                switch (e.ValueKind)
                {
                    case JsonValueKind.String: return e.GetString();
                    case JsonValueKind.Undefined: case JsonValueKind.Null: return null;
                    default: return e.GetRawText();
                }
            }
        }

        public virtual JSONArray AsArray { get { return this as JSONArray ?? new JSONArray(); } }

        public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }
    }

    public class JSONArray : JSONNode
    {
        public virtual JSONNode this[int aIndex]
        {
            get { return aIndex >= 0 && aIndex < Count ? Wrap(e[aIndex]) : new JSONNode(); }
        }

        public virtual int Count { get { return e.ValueKind == JsonValueKind.Array ? e.GetArrayLength() : 0; } }
    }
}
