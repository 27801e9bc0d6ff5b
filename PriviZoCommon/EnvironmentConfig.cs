using System.IO;
using UnityEngine;

namespace PriviZo.Common
{
    /// <summary>
    /// Where the media module's files are: the asset bundle its prefabs load from (set by MediaModule.Initialize) and the
    /// folder its temporary files go to.
    /// </summary>
    public static class EnvironmentConfig
    {
        private static string _tempDirectoryPath;

        public static string ABBundlePath { get; set; }

        /// <summary>Application.temporaryCachePath/PriviZo unless set; made when first asked for.</summary>
        public static string TempDirectoryPath
        {
            get
            {
                var path = _tempDirectoryPath ?? Path.Combine(Application.temporaryCachePath, "PriviZo");
                Directory.CreateDirectory(path);
                return path;
            }
            set { _tempDirectoryPath = value; }
        }
    }
}
