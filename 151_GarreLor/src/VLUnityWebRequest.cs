/*
 * Thin wrappers over UnityWebRequest factories for a texture, an audio clip or plain data.
 * LocalPath returns its argument unchanged, so every request goes to exactly the path or URI
 * given.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace GarreLor {
    //本地功能暂时调用unity的WebRequest，

    internal static class VLUnityWebRequest {
        public static UnityWebRequest GetTexture(string path) {
            return UnityWebRequestTexture.GetTexture(LocalPath (path));
        }

        public static UnityWebRequest GetAudioClip(string path, AudioType type) {
            return UnityWebRequestMultimedia.GetAudioClip (LocalPath (path), type);
        }

        public static UnityWebRequest Get(string path) {
            return UnityWebRequest.Get (LocalPath (path));
        }

        static string LocalPath(string path)
        {
            return path;
        }
    }
}
