using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace MeldeLor.UI
{
    /// <summary>
    /// Records the default microphone (mono, Frequency samples a second, at most MaxLength seconds), keeps the
    /// samples of the last recording and writes them as a 16-bit PCM WAV. Style shows the microphone level panel
    /// ("Bottom/PureModeMic", "Bottom/PureModeTime") only with PURE_VOICE, and the ruler ("VisualView") only with
    /// ALL and BASE.
    /// </summary>
    public class VoiceRecorder : MonoBehaviour
    {
        public const int Frequency = 44100;
        public int MaxLength = 60;

        private RecordStyle _style = RecordStyle.ALL;
        private AudioClip _micClip;
        private float[] _samples = new float[0];
        private string _storagePath;

        /// <summary>The folder a recording is saved in when no other path is given.</summary>
        public string StoragePath
        {
            get { return string.IsNullOrEmpty(_storagePath) ? Path.Combine(Application.persistentDataPath, "VoiceRecord") : _storagePath; }
            set { _storagePath = value; }
        }

        public RecordStyle Style
        {
            get { return _style; }
            set
            {
                _style = value;
                var pure = value == RecordStyle.PURE_VOICE;
                SetActive("VisualView", !pure && value != RecordStyle.WITHOUT_RULER);
                SetActive("Bottom/PureModeTime", pure);
                SetActive("Bottom/PureModeMic", pure);
            }
        }

        public bool IsRecording { get; private set; }

        /// <summary>Seconds recorded: so far while recording, else the length of the last recording.</summary>
        public float RecordLength
        {
            get { return IsRecording ? (float)Microphone.GetPosition(null) / Frequency : (float)_samples.Length / Frequency; }
        }

        public float[] Samples { get { return _samples; } }

        /// <summary>The recording as a clip to play (the microphone's clip, whose first RecordLength seconds hold it).</summary>
        public AudioClip Clip { get { return _samples.Length > 0 ? _micClip : null; } }

        public void StartRecord()
        {
            if (IsRecording) return;
            _micClip = Microphone.Start(null, false, MaxLength, Frequency);
            IsRecording = _micClip != null;
        }

        public void StopRecord()
        {
            if (!IsRecording) return;
            var length = Microphone.GetPosition(null);
            Microphone.End(null);
            IsRecording = false;
            _samples = new float[length];
            if (length > 0) _micClip.GetData(_samples, 0);
        }

        public void Clear()
        {
            StopRecord();
            _samples = new float[0];
        }

        /// <summary>The peak of the last count samples recorded (0 when not recording).</summary>
        public float Level(int count = 128)
        {
            if (!IsRecording) return 0f;
            var position = Microphone.GetPosition(null);
            if (position < 1) return 0f;
            var data = new float[Math.Min(count, position)];
            _micClip.GetData(data, position - data.Length);
            var peak = 0f;
            foreach (var s in data) peak = Math.Max(peak, Math.Abs(s));
            return peak;
        }

        /// <summary>Writes the last recording to path as a 16-bit mono PCM WAV; its folder is made if missing.</summary>
        public string Save(string path)
        {
            var folder = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                var bytes = _samples.Length * 2;
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                writer.Write(36 + bytes);
                writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(Frequency);
                writer.Write(Frequency * 2);
                writer.Write((short)2);
                writer.Write((short)16);
                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(bytes);
                foreach (var s in _samples) writer.Write((short)Mathf.Clamp(s * 32767f, -32768f, 32767f));
            }
            return path;
        }

        private void Update()
        {
            if (IsRecording && Microphone.GetPosition(null) >= MaxLength * Frequency) StopRecord();
        }

        private void SetActive(string path, bool active)
        {
            var part = transform.Find(path);
            if (part != null) part.gameObject.SetActive(active);
        }
    }
}
