/*
 * Audio has no loader here. NAudio stores an AudioSource of just the identifier and file path as
 * its Source, so GetAsset returns that path record rather than decoded audio.
 */
namespace NAssetsDatabase.Assets
{
    public class AudioSource
    {
        public string Identifier { get; private set; }

        public string FilePath { get; private set; }

        public AudioSource(string identifier, string filepath)
        {
            Identifier = identifier;
            FilePath = filepath;
        }
    }
    
    public class NAudio : NAsset
    {
        public NAudio(string identifier, string absolutePath) : base(identifier, absolutePath)
        {
            Source = new AudioSource(identifier, absolutePath);
        }
        
        protected override void SetLoader()
        {
            
        }
    }
}
