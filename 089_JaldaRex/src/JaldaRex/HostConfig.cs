using System;
using System.IO;
using UnityEngine;

namespace JaldaRex
{
    /// <summary>
    /// The hosts 089 talks to, from StreamingAssets/JaldaRex/HostConfig.json (host[:port][/path], without scheme, as
    /// NetworkRequest joins it): "RoomManagerHost", the room manager of RoomServerManager, and "LoginHost", the user
    /// centre of LoginModule. A host the file does not name keeps the one in the code.
    /// </summary>
    public static class HostConfig
    {
        public const string File = "JaldaRex/HostConfig.json";

        [Serializable]
        private class Hosts
        {
            public string RoomManagerHost;
            public string LoginHost;
        }

        public static string RoomManagerHost(string fallback)
        {
            Hosts hosts = Read();
            return hosts != null && !string.IsNullOrEmpty(hosts.RoomManagerHost) ? hosts.RoomManagerHost : fallback;
        }

        public static string LoginHost(string fallback)
        {
            Hosts hosts = Read();
            return hosts != null && !string.IsNullOrEmpty(hosts.LoginHost) ? hosts.LoginHost : fallback;
        }

        private static Hosts Read()
        {
            string path = Path.Combine(Application.streamingAssetsPath, File);
            return System.IO.File.Exists(path) ? JsonUtility.FromJson<Hosts>(System.IO.File.ReadAllText(path)) : null;
        }
    }
}
