namespace Common.Resources
{
    /// <summary>Where the designer's own assets are, under a Resources folder.</summary>
    public static class ResourcePaths
    {
        /// <summary>Control thumbnails, one texture a control type: Thumbnail/TYPE.</summary>
        public const string Thumbnail = "Thumbnail/";
    }
}
