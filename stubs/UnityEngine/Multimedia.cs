// Part of the Unity engine stand-in (stubs/UnityEngine): UnityWebRequestMultimedia and DownloadHandlerAudioClip, as
// 151_GarreLor loads audio files. A WAV file (PCM 8/16 bit) gives a clip of its samples; other formats give a clip of
// the file's name and no samples (nothing is decoded or played).
using System;
using System.IO;

namespace UnityEngine.Networking
{
    public static partial class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAudioClip(uri, audioType), null);
        }
    }

    public sealed partial class DownloadHandlerAudioClip : DownloadHandler
    {
        readonly string m_Name;
        AudioClip m_Clip;

        public DownloadHandlerAudioClip(string url, AudioType audioType)
        {
            m_Name = Path.GetFileNameWithoutExtension(url ?? "");
        }

        public AudioClip audioClip
        {
            get
            {
                if (m_Clip == null && m_Data != null) m_Clip = Decode(m_Name, m_Data);
                return m_Clip;
            }
        }

        public static AudioClip GetContent(UnityWebRequest www)
        {
            var h = www.downloadHandler as DownloadHandlerAudioClip;
            return h != null ? h.audioClip : null;
        }

        static AudioClip Decode(string name, byte[] data)
        {
            return AudioClipReader.Read(name, data) ?? new AudioClip(name, 0, 1, 44100);
        }
    }
}
