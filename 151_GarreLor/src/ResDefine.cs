namespace GarreLor
{
    /// <summary>Art style of the file asked for (044 asks for the source style).</summary>
    public enum ResStyle
    {
        Source
    }

    /// <summary>Kind of file asked for (044 asks for an asset bundle, 070 for media).</summary>
    public enum FileCategory
    {
        AssetBundle,
        Media
    }

    /// <summary>JSON of the resource services, read with Newtonsoft.Json.</summary>
    internal static class JsonTool
    {
        public static T FromJson<T>(string json)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
        }
    }
}
