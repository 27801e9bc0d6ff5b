namespace GarreLor
{
    /// <summary>Art style of the file asked for (044 asks for the source style; 073 caches its scene files by bytes type).</summary>
    public enum ResStyle
    {
        Source,
        ByBytesType
    }

    /// <summary>Kind of file asked for (044 asks for an asset bundle, 070 for media, 118 for animation).</summary>
    public enum FileCategory
    {
        AssetBundle,
        Media,
        Animation
    }
}
