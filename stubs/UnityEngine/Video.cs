// Part of the Unity engine stand-in (stubs/UnityEngine): Video.VideoPlayer decodes no frames but keeps the video's data.
// Prepare reads the length, frame count, frame rate and size from an MP4 (moov: mvhd, the video track's tkhd, hdlr and
// stts) or AVI (avih) header, from a local file or a URL fetched over HTTP, and reports at the next frame; while playing,
// time advances with the frames (unscaled), reaching the end raises loopPointReached and wraps round or stops.
using System;
using System.IO;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }
    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }

    public sealed partial class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public event EventHandler prepareCompleted;
        public event EventHandler started;
        public event EventHandler loopPointReached;
        public event EventHandler seekCompleted;
        public event ErrorEventHandler errorReceived;

        string m_Url = "";
        Transfer m_Transfer;
        bool m_Preparing, m_PlayWhenPrepared, m_SeekPending, m_Started;
        double m_Time;
        MediaInfo m_Info;

        /// <summary>
        /// Only url is ever read, whatever source holds, and this stub has no clip to play. Unity
        /// plays the assigned VideoClip when source is VideoClip, which is also its default.
        /// </summary>
        public VideoSource source { get; set; } = VideoSource.Url;
        public string url { get { return m_Url; } set { Stop(); m_Url = value ?? ""; } }
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public VideoRenderMode renderMode { get; set; } = VideoRenderMode.RenderTexture;
        public RenderTexture targetTexture { get; set; }
        /// <summary>
        /// No frames are decoded, so nothing is ever drawn into targetTexture and renderMode
        /// changes nothing. Unity renders the decoded video into the chosen target.
        /// </summary>
        public Texture texture { get { return isPrepared ? targetTexture : null; } }

        public bool isPrepared { get { return m_Info != null; } }
        public bool isPlaying { get; private set; }
        public bool isPaused { get { return isPrepared && !isPlaying; } }
        public double length { get { return m_Info == null ? 0 : m_Info.Length; } }
        public ulong frameCount { get { return m_Info == null ? 0 : (ulong)m_Info.Frames; } }
        public float frameRate { get { return m_Info == null || m_Info.Length <= 0 ? 0f : (float)(m_Info.Frames / m_Info.Length); } }
        public uint width { get { return m_Info == null ? 0 : (uint)m_Info.Width; } }
        public uint height { get { return m_Info == null ? 0 : (uint)m_Info.Height; } }

        /// <summary>The position in seconds; setting it seeks (seekCompleted follows at the next frame).</summary>
        public double time
        {
            get { return m_Time; }
            set { m_Time = Math.Max(0, Math.Min(value, length)); m_SeekPending = true; }
        }
        public long frame
        {
            get { return (long)(m_Time * frameRate); }
            set { time = frameRate > 0 ? value / (double)frameRate : 0; }
        }

        float m_Volume = 1f;
        /// <summary>
        /// trackIndex is ignored and one volume serves every track, whereas Unity keeps a separate
        /// direct-audio volume for each track.
        /// </summary>
        public void SetDirectAudioVolume(ushort trackIndex, float volume) { m_Volume = Mathf.Clamp01(volume); }
        public float GetDirectAudioVolume(ushort trackIndex) { return m_Volume; }

        public void Prepare()
        {
            if (isPrepared || m_Preparing) return;
            m_Preparing = true;
            string local = Transfer.LocalPath(m_Url);
            if (local == null) { m_Transfer = new Transfer { Url = m_Url }; m_Transfer.Start(null); }
        }

        /// <summary>Plays from the current time, preparing first if needed.</summary>
        public void Play()
        {
            if (!isPrepared) { m_PlayWhenPrepared = true; Prepare(); return; }
            isPlaying = true;
            if (!m_Started) { m_Started = true; Raise(started); }
        }

        public void Pause() { if (isPrepared) isPlaying = false; }

        /// <summary>Stops and releases the video: the next Play prepares it again.</summary>
        public void Stop()
        {
            isPlaying = m_Preparing = m_PlayWhenPrepared = m_SeekPending = m_Started = false;
            m_Transfer = null;
            m_Info = null;
            m_Time = 0;
        }

        void OnEnable() { if (playOnAwake && !string.IsNullOrEmpty(m_Url)) Play(); }

        void Update()
        {
            if (m_Preparing) FinishPrepare();
            if (m_SeekPending) { m_SeekPending = false; Raise(seekCompleted); }
            if (!isPlaying) return;
            m_Time += Time.unscaledDeltaTime;
            if (m_Time < length) return;
            Raise(loopPointReached);
            if (isLooping && length > 0) m_Time %= length;
            else { m_Time = length; isPlaying = false; }
        }

        void FinishPrepare()
        {
            string error = null;
            MediaInfo info = null;
            string local = Transfer.LocalPath(m_Url);
            try
            {
                if (local != null)
                {
                    if (!File.Exists(local)) error = "Cannot read file " + local;
                    else using (var s = File.OpenRead(local)) info = MediaInfo.Read(s);
                }
                else
                {
                    if (m_Transfer == null || !m_Transfer.Done) return;
                    if (m_Transfer.Error != null) error = m_Transfer.Error;
                    else info = MediaInfo.Read(new MemoryStream(m_Transfer.Data));
                }
            }
            catch (IOException e) { error = e.Message; }
            m_Preparing = false;
            m_Transfer = null;
            // Only MP4-style (ftyp) and AVI headers are recognised, so containers that Unity can
            // play, such as WebM, end here with an unsupported-format error.
            if (error == null && info == null) error = "Unsupported video format: " + m_Url;
            if (error != null)
            {
                m_PlayWhenPrepared = false;
                var h = errorReceived; if (h != null) h(this, error); else Debug.LogError("VideoPlayer: " + error);
                return;
            }
            m_Info = info;
            Raise(prepareCompleted);
            if (m_PlayWhenPrepared) { m_PlayWhenPrepared = false; Play(); }
        }

        void Raise(EventHandler h) { if (h != null) h(this); }

        /// <summary>Length, frames and size from an MP4 or AVI header; null for other data.</summary>
        sealed class MediaInfo
        {
            public double Length;
            public long Frames;
            public int Width, Height;

            // per track while walking an MP4
            string m_Handler;
            long m_Samples;
            int m_TrackWidth, m_TrackHeight;

            internal static MediaInfo Read(Stream s)
            {
                var head = new byte[12];
                if (s.Read(head, 0, 12) < 12) return null;
                var info = new MediaInfo();
                if (Ascii(head, 0) == "RIFF" && Ascii(head, 8) == "AVI ") return info.ReadAvi(s) ? info : null;
                if (Ascii(head, 4) != "ftyp") return null;
                info.Walk(s, 0, s.Length);
                return info.Length > 0 ? info : null;
            }

            bool ReadAvi(Stream s)
            {
                // RIFF AVI, LIST hdrl, avih: microseconds per frame, ..., total frames, ..., width, height.
                var b = new byte[64];
                s.Position = 12;
                if (s.Read(b, 0, 64) < 64 || Ascii(b, 0) != "LIST" || Ascii(b, 8) != "hdrl" || Ascii(b, 12) != "avih") return false;
                long usPerFrame = BitConverter.ToUInt32(b, 20);
                Frames = BitConverter.ToUInt32(b, 36);
                Width = BitConverter.ToInt32(b, 52);
                Height = BitConverter.ToInt32(b, 56);
                Length = Frames * usPerFrame / 1e6;
                return Length > 0;
            }

            void Walk(Stream s, long pos, long end)
            {
                var b = new byte[16];
                while (pos + 8 <= end)
                {
                    s.Position = pos;
                    if (s.Read(b, 0, 8) < 8) return;
                    long size = U32(b, 0), header = 8;
                    string type = Ascii(b, 4);
                    if (size == 1) { s.Read(b, 8, 8); size = (long)U32(b, 8) << 32 | U32(b, 12); header = 16; }
                    else if (size == 0) size = end - pos;
                    if (size < header) return;
                    long body = pos + header, next = Math.Min(pos + size, end);
                    switch (type)
                    {
                        case "moov": case "mdia": case "minf": case "stbl":
                            Walk(s, body, next);
                            break;
                        case "trak":
                            m_Handler = null; m_Samples = 0; m_TrackWidth = m_TrackHeight = 0;
                            Walk(s, body, next);
                            if (m_Handler == "vide" && m_Samples > 0)
                            {
                                Frames = m_Samples;
                                Width = m_TrackWidth;
                                Height = m_TrackHeight;
                            }
                            break;
                        case "mvhd":
                            // version 0: 32-bit times; version 1: 64-bit creation/modification times and duration.
                            var t = ReadAt(s, body, 32);
                            bool v1 = t[0] == 1;
                            long scale = U32(t, v1 ? 20 : 12);
                            long duration = v1 ? (long)U32(t, 24) << 32 | U32(t, 28) : U32(t, 16);
                            if (scale > 0) Length = duration / (double)scale;
                            break;
                        case "tkhd":
                            // width and height (16.16 fixed point) end the box.
                            var w = ReadAt(s, next - 8, 8);
                            m_TrackWidth = (int)(U32(w, 0) >> 16);
                            m_TrackHeight = (int)(U32(w, 4) >> 16);
                            break;
                        case "hdlr":
                            m_Handler = Ascii(ReadAt(s, body + 8, 4), 0);
                            break;
                        case "stts":
                            long entries = U32(ReadAt(s, body + 4, 4), 0);
                            for (long i = 0; i < entries && body + 8 + i * 8 + 8 <= next; i++) m_Samples += U32(ReadAt(s, body + 8 + i * 8, 4), 0);
                            break;
                    }
                    pos += size;
                }
            }

            static byte[] ReadAt(Stream s, long pos, int n)
            {
                var b = new byte[n];
                s.Position = pos;
                s.Read(b, 0, n);
                return b;
            }
            static long U32(byte[] b, int i) { return (long)b[i] << 24 | (long)b[i + 1] << 16 | (long)b[i + 2] << 8 | b[i + 3]; }
            static string Ascii(byte[] b, int i) { return Encoding.ASCII.GetString(b, i, 4); }
        }
    }
}
