/*
 * Plain holder of a subtitle's identifier and absolute file path; only the path can change after
 * construction.
 */
namespace NAssetsDatabase.Assets.N
{
    public class AssetSubtitleText
    {
        public string Identifier { get; }

        public string AbsoluteFilePath { get; set; }

        public AssetSubtitleText(string identifier, string absolutePath)
        {
            Identifier = identifier;
            AbsoluteFilePath = absolutePath;
        }
    }
}
