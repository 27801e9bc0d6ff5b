// Part of the Unity engine stand-in (stubs/UnityEngine): UnityWebRequestMultimedia and DownloadHandlerAudioClip, as
// 151_GarreLor loads audio files. A WAV file (PCM 8/16 bit) gives a clip of its samples; other formats give a clip of
// the file's name and no samples (nothing is decoded or played).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }
}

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
            try
            {
                using (var r = new BinaryReader(new MemoryStream(data)))
                {
                    if (data.Length < 12 || Encoding.ASCII.GetString(r.ReadBytes(4)) != "RIFF") return new AudioClip(name, 0, 1, 44100);
                    r.ReadInt32();
                    if (Encoding.ASCII.GetString(r.ReadBytes(4)) != "WAVE") return new AudioClip(name, 0, 1, 44100);
                    int channels = 1, frequency = 44100, bits = 16;
                    while (r.BaseStream.Position + 8 <= data.Length)
                    {
                        string id = Encoding.ASCII.GetString(r.ReadBytes(4));
                        int size = r.ReadInt32();
                        long next = r.BaseStream.Position + size + (size & 1);
                        if (id == "fmt ")
                        {
                            r.ReadInt16();
                            channels = Math.Max(1, (int)r.ReadInt16());
                            frequency = r.ReadInt32();
                            r.ReadInt32();
                            r.ReadInt16();
                            bits = r.ReadInt16();
                        }
                        else if (id == "data")
                        {
                            int bytes = Math.Max(1, bits / 8);
                            int count = (int)Math.Min(size, data.Length - r.BaseStream.Position) / bytes;
                            var clip = new AudioClip(name, count / channels, channels, frequency);
                            if (bytes > 2) return clip;
                            for (int i = 0; i < count; i++)
                                clip.WriteValue(i, bytes == 1 ? (r.ReadByte() - 128) / 128f : r.ReadInt16() / 32768f);
                            return clip;
                        }
                        r.BaseStream.Position = next;
                    }
                    return new AudioClip(name, 0, channels, frequency);
                }
            }
            catch (Exception)
            {
                return new AudioClip(name, 0, 1, 44100);
            }
        }
    }
}
