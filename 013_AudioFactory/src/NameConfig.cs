/*
 * Fixed names for locating the bundle files, their per-platform source folders under streaming
 * assets, and the assets loaded from inside the bundles. The folder names are lowercase, matching
 * the ToLower in ABLoader.
 */
namespace AudioFactory
{
    internal class NameConfig
    {
        //Dir
        public const string RootDir = "AudioFactory/";               
        
        // AssetBundle Dir
        public const string PC = "pc";                  
        public const string Andorid = "android";
        public const string IOS = "ios";
        
        // Prefab
        public const string Loading = "Loading";
        
        public const string AudioPlayer = "AudioPlayer";
        public const string ComplexStyle = "ComplexStyle";
        public const string LiteStyle = "LiteStyle";
        public const string SimpleStyle = "SimpleStyle";
        
        public const string AudioMixer = "AudioMixer";
        
        // AssetBundle Name
        public const string AudioFactoryAbName  = "audiofactory.ab";     
        /// <summary>
        /// Both bundle names serve unchanged as the source file names in the platform folder and as
        /// the target file names in the persistent data path.
        /// </summary>
        public const string AudioMixerAbName  = "audiomixer.ab";     
    }
}
