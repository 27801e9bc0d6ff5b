using System.IO;
using UnityEngine;

namespace TerrainEditPlugin.AutoCreateTerrain
{
    public partial class BingMapHelper
    {
        /// <summary>
        /// The maps service's address: "host" in StreamingAssets/TerrainUIPlugin/AutoCreateTerrain/BingMapHost.json
        /// (read at each request), else the service's own.
        /// </summary>
        public static string Host
        {
            get
            {
                string path = Application.streamingAssetsPath + "/TerrainUIPlugin/AutoCreateTerrain/BingMapHost.json";
                var config = File.Exists(path) ? JsonUtility.FromJson<HostConfig>(File.ReadAllText(path)) : null;
                return config != null && !string.IsNullOrEmpty(config.host) ? config.host.TrimEnd('/') : "http://dev.virtualearth.net";
            }
        }

        [System.Serializable]
        private class HostConfig
        {
            public string host;
        }
    }
}
