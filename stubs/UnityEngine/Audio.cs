// Part of the Unity engine stand-in (stubs/UnityEngine): AudioClip keeps its samples (nothing is
// played), and Microphone is a plain stand-in for the device, as 043_MicrophoneCompl uses them.
// The one stand-in device records in frame time (Time.unscaledTimeAsDouble): the samples the host feeds in
// with Microphone.SimulateInput, in order, and silence when there are none.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class AudioClip : Object
    {
        const int ChunkSize = 4096;
        // Samples are stored in chunks made on first write, so a long silent clip costs nothing.
        readonly Dictionary<int, float[]> m_Chunks = new Dictionary<int, float[]>();
        readonly int m_Samples, m_Channels, m_Frequency;

        internal AudioClip(string name, int lengthSamples, int channels, int frequency)
        {
            this.name = name;
            m_Samples = lengthSamples;
            m_Channels = channels;
            m_Frequency = frequency;
        }

        public int samples { get { return m_Samples; } }
        public int channels { get { return m_Channels; } }
        public int frequency { get { return m_Frequency; } }
        public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }

        /// <summary>Fills data from the sample at offsetSamples on, wrapping round past the clip's end.</summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            long total = (long)m_Samples * m_Channels;
            if (total == 0 || data == null) return false;
            long start = (long)offsetSamples * m_Channels;
            for (int i = 0; i < data.Length; i++)
            {
                long index = (start + i) % total;
                float[] chunk;
                data[i] = m_Chunks.TryGetValue((int)(index / ChunkSize), out chunk) ? chunk[index % ChunkSize] : 0f;
            }
            return true;
        }

        internal void WriteValue(long index, float value)
        {
            float[] chunk;
            int key = (int)(index / ChunkSize);
            if (!m_Chunks.TryGetValue(key, out chunk))
            {
                if (value == 0f) return;
                chunk = m_Chunks[key] = new float[ChunkSize];
            }
            chunk[index % ChunkSize] = value;
        }
    }

    public sealed partial class Microphone
    {
        /// <summary>The name of the one stand-in device.</summary>
        public const string StandInDevice = "Stand-in Microphone";

        sealed class Recording
        {
            public AudioClip clip;
            public bool loop;
            public double start;
            public long written;
            public readonly Queue<float> pending = new Queue<float>();
        }

        static readonly Dictionary<string, Recording> s_Recordings = new Dictionary<string, Recording>();

        public static string[] devices { get { return new[] { StandInDevice }; } }

        /// <summary>Starts recording a mono clip of lengthSec seconds; null or "" means the default device.</summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            string name = string.IsNullOrEmpty(deviceName) ? StandInDevice : deviceName;
            if (name != StandInDevice)
            {
                Debug.LogError("Microphone.Start: unknown device " + deviceName);
                return null;
            }
            var rec = new Recording
            {
                clip = new AudioClip("Microphone", lengthSec * frequency, 1, frequency),
                loop = loop,
                start = Time.unscaledTimeAsDouble
            };
            s_Recordings[name] = rec;
            return rec.clip;
        }

        /// <summary>The sample the device writes next, within its clip.</summary>
        public static int GetPosition(string deviceName)
        {
            Recording rec = Find(deviceName);
            if (rec == null) return 0;
            Advance(rec);
            return (int)(rec.loop ? rec.written % rec.clip.samples : rec.written);
        }

        // ---- stand-in side: the sound that reaches the device ----
        /// <summary>Sound reaching the device from now on; it is recorded sample by sample as frame time passes.</summary>
        public static void SimulateInput(string deviceName, float[] samples)
        {
            Recording rec = Find(deviceName);
            if (rec == null) return;
            Advance(rec);
            foreach (float s in samples) rec.pending.Enqueue(s);
        }

        static Recording Find(string deviceName)
        {
            Recording rec;
            return s_Recordings.TryGetValue(string.IsNullOrEmpty(deviceName) ? StandInDevice : deviceName, out rec) ? rec : null;
        }

        static void Advance(Recording rec)
        {
            long target = (long)((Time.unscaledTimeAsDouble - rec.start) * rec.clip.frequency);
            if (!rec.loop) target = Math.Min(target, rec.clip.samples);
            for (; rec.written < target; rec.written++)
            {
                rec.clip.WriteValue(rec.written % rec.clip.samples, rec.pending.Count > 0 ? rec.pending.Dequeue() : 0f);
            }
        }
    }
}
