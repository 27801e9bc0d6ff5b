using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace Text2Audio
{
    /// <summary>
    /// Text to speech: asks the TTS service (Baidu's text2audio interface; its address is "url" in
    /// StreamingAssets/Text2Audio/TTSConfig.json, read at each request) for the spoken text as a WAV and hands it
    /// on as an AudioClip. Requests run as coroutines on the singleton's object.
    /// </summary>
    public class TTSManager : MonoBehaviour
    {
        private const string ConfigFile = "Text2Audio/TTSConfig.json";

        private static TTSManager _instance;

        public static TTSManager Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new GameObject(typeof(TTSManager).Name).AddComponent<TTSManager>();
                return _instance;
            }
        }

        [Serializable]
        private class TTSConfig
        {
            public string url;
        }

        /// <summary>
        /// Fetches content spoken by voice voiceType (the service's "per"); onClip gets the clip, onError the
        /// reason when there is none (no config, a failed request, data that is no audio).
        /// </summary>
        public void GetBaiduTTSAudioClip(string content, int voiceType, Action<AudioClip> onClip, Action<string> onError)
        {
            StartCoroutine(Fetch(content, voiceType, onClip, onError));
        }

        private IEnumerator Fetch(string content, int voiceType, Action<AudioClip> onClip, Action<string> onError)
        {
            string url = ServiceUrl();
            if (string.IsNullOrEmpty(url))
            {
                if (onError != null) onError("no TTS service in " + ConfigFile);
                yield break;
            }
            // lan=zh, ctp=1 (web client), aue=6 (WAV, which the player decodes without NAudio).
            url += "?lan=zh&ctp=1&aue=6&per=" + voiceType + "&tex=" + Uri.EscapeDataString(content ?? "");
            using (UnityWebRequest request = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.WAV))
            {
                yield return request.SendWebRequest();
                AudioClip clip = request.isNetworkError || request.isHttpError ? null : DownloadHandlerAudioClip.GetContent(request);
                if (clip == null)
                {
                    if (onError != null) onError(request.error ?? "TTS answer is no audio");
                    yield break;
                }
                if (onClip != null) onClip(clip);
            }
        }

        private static string ServiceUrl()
        {
            string file = Path.Combine(Application.streamingAssetsPath, ConfigFile);
            if (!File.Exists(file)) return null;
            var config = JsonUtility.FromJson<TTSConfig>(File.ReadAllText(file));
            return config != null ? config.url : null;
        }
    }
}
