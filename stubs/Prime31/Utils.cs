// Stand-in for the Prime31 utilities: Json (handed on to MiniJSON's System.Text.Json reader and writer) and Utils.
namespace Prime31
{
    public static class Json
    {
        public static object decode(string json) { return MiniJSON.Json.Deserialize(json); }
        public static string encode(object obj) { return MiniJSON.Json.Serialize(obj); }
    }

    public static class Utils
    {
        public static void logObject(object obj) { }
    }
}
