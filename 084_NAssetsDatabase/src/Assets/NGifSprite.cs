/*
 * GIFs have no loader here. NGifSprite sets a GifSprite carrying only the identifier and file path
 * as its Source, so callers of GetAsset receive that record, not image frames.
 */
namespace NAssetsDatabase.Assets
{
    public class GifSprite
    {
        public string Identifier { get; private set; }

        public string FilePath { get; private set; }

        public GifSprite(string identifier, string filepath)
        {
            Identifier = identifier;
            FilePath = filepath;
        }
    }
    
    public class NGifSprite : NAsset
    {
        public NGifSprite(string identifier, string absolutePath) : base(identifier, absolutePath)
        {
            Source = new GifSprite(identifier,absolutePath);
        }
        
        protected override void SetLoader()
        {
            
        }
    }
}
