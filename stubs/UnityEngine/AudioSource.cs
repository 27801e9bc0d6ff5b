// Part of the Unity engine stand-in (stubs/UnityEngine): AudioSource plays nothing but keeps its clip, state and time;
// while playing, its time advances with the frames (unscaled time times pitch), wraps round when looping and otherwise
// stops at the end. A WAV or Ogg Vorbis file's clip gets its channels, rate and length, and a PCM WAV's 8 or 16 bit samples; other data (MP3 included, as on Unity's Windows player) gives no clip.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }

    public partial class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        float m_Time;
        bool m_Playing;

        public AudioClip clip { get { return m_Clip; } set { if (m_Clip != value) { m_Playing = false; m_Time = 0f; } m_Clip = value; } }
        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool isPlaying { get { return m_Playing && m_Clip; } }

        /// <summary>The playing position in seconds, within the clip.</summary>
        public float time
        {
            get { return m_Clip ? m_Time : 0f; }
            set { m_Time = m_Clip ? Mathf.Clamp(value, 0f, m_Clip.length) : 0f; }
        }

        /// <summary>Plays from the current time (a paused source resumes).</summary>
        public void Play() { if (m_Clip) m_Playing = true; }
        public void Pause() { m_Playing = false; }
        public void Stop() { m_Playing = false; m_Time = 0f; }

        void OnEnable() { if (playOnAwake && m_Clip) Play(); }

        void Update()
        {
            if (!isPlaying) return;
            float length = m_Clip.length;
            m_Time += Time.unscaledDeltaTime * pitch;
            if (m_Time < length) return;
            if (loop && length > 0f) m_Time %= length;
            else Stop();
        }
    }

    public partial class WWW
    {
        public AudioClip GetAudioClip() { return GetAudioClip(true, false); }
        public AudioClip GetAudioClip(bool threeD) { return GetAudioClip(threeD, false); }
        public AudioClip GetAudioClip(bool threeD, bool stream) { return AudioClipReader.Read(Path.GetFileNameWithoutExtension(Networking.Transfer.LocalPath(url) ?? url), bytes); }
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) { return GetAudioClip(threeD, stream); }
    }

    /// <summary>Makes a clip of the right length, channels and rate from a WAV or Ogg Vorbis file's headers (a PCM WAV's samples too).</summary>
    internal static class AudioClipReader
    {
        internal static AudioClip Read(string name, byte[] data)
        {
            if (data == null || data.Length < 12) return null;
            string magic = Encoding.ASCII.GetString(data, 0, 4);
            if (magic == "RIFF" && Encoding.ASCII.GetString(data, 8, 4) == "WAVE") return ReadWave(name, data);
            if (magic == "OggS") return ReadOgg(name, data);
            Debug.LogError("GetAudioClip: " + name + " is neither WAV nor Ogg Vorbis data");
            return null;
        }

        static AudioClip ReadWave(string name, byte[] d)
        {
            int channels = 0, rate = 0, blockAlign = 0, bits = 0;
            for (int pos = 12; pos + 8 <= d.Length;)
            {
                string id = Encoding.ASCII.GetString(d, pos, 4);
                int size = BitConverter.ToInt32(d, pos + 4);
                if (id == "fmt " && pos + 24 <= d.Length)
                {
                    channels = BitConverter.ToInt16(d, pos + 10);
                    rate = BitConverter.ToInt32(d, pos + 12);
                    blockAlign = BitConverter.ToInt16(d, pos + 20);
                    bits = BitConverter.ToInt16(d, pos + 22);
                }
                else if (id == "data" && blockAlign > 0)
                {
                    // A streamed writer may leave the size open: the data then runs to the end of the file.
                    long bytes = size <= 0 || pos + 8L + size > d.Length ? d.Length - pos - 8 : size;
                    var clip = new AudioClip(name, (int)(bytes / blockAlign), channels, rate);
                    // 8 and 16 bit PCM keep their samples; wider ones only their length.
                    if (bits == 8 || bits == 16)
                        for (int i = 0, at = pos + 8; i < clip.samples * channels; i++, at += bits / 8)
                            clip.WriteValue(i, bits == 8 ? (d[at] - 128) / 128f : BitConverter.ToInt16(d, at) / 32768f);
                    return clip;
                }
                if (size < 0) break;
                pos += 8 + size + (size & 1);
            }
            Debug.LogError("GetAudioClip: " + name + " has no fmt or data chunk");
            return null;
        }

        static AudioClip ReadOgg(string name, byte[] d)
        {
            // The identification header (packet type 1, "vorbis") starts the first page's body; the last page's granule
            // position is the stream's length in samples.
            int segments = d.Length > 26 ? d[26] : 0;
            int body = 27 + segments;
            if (body + 16 > d.Length || d[body] != 1 || Encoding.ASCII.GetString(d, body + 1, 6) != "vorbis") return null;
            int channels = d[body + 11];
            int rate = BitConverter.ToInt32(d, body + 12);
            long granule = 0;
            for (int i = d.Length - 14; i >= 0; i--)
            {
                if (d[i] != 'O' || d[i + 1] != 'g' || d[i + 2] != 'g' || d[i + 3] != 'S') continue;
                granule = BitConverter.ToInt64(d, i + 6);
                break;
            }
            return rate > 0 ? new AudioClip(name, (int)granule, channels, rate) : null;
        }
    }
}
