/*
 * Video is not loaded here. NVedio's constructor puts a Vedio record of identifier and file path
 * into Source, and its SetLoader is empty. GetAsset therefore hands that record to callbacks
 * synchronously once the file exists.
 */
namespace NAssetsDatabase.Assets
{
    /// <summary>
    /// This is a simple data accessor, not a loader.
    /// </summary>
    public class NVedio : NAsset
    {
        public NVedio(string identifier, string absolutePath) : base(identifier, absolutePath)
        {
            Source = new Vedio(identifier, absolutePath);
        }
        
        protected override void SetLoader()
        {
            
        }
    }
    
    public class Vedio
    {
        public string Identifier { get; private set; }

        public string FilePath { get; private set; }

        public Vedio(string identifier, string filepath)
        {
            Identifier = identifier;
            FilePath = filepath;
        }
    }
    
  
}
