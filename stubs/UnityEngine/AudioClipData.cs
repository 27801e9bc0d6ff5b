// Part of the Unity engine stand-in (stubs/UnityEngine): clips made by code (AudioClip.Create) and written with SetData,
// as 121_SmashPlayer streams decoded samples; AudioSource.timeSamples is its time in samples of its clip.
namespace UnityEngine
{
    public sealed partial class AudioClip
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip(name, lengthSamples, channels, frequency);
        }

        /// <summary>Writes data (interleaved by channel) from the sample at offsetSamples on, wrapping round past the clip's end.</summary>
        public bool SetData(float[] data, int offsetSamples)
        {
            long total = (long)samples * channels;
            if (total == 0 || data == null) return false;
            long start = (long)offsetSamples * channels;
            for (int i = 0; i < data.Length; i++) WriteValue((start + i) % total, data[i]);
            return true;
        }
    }

    public partial class AudioSource
    {
        /// <summary>The playing position in samples of the clip.</summary>
        public int timeSamples
        {
            get { return clip ? (int)System.Math.Min(System.Math.Floor((double)time * clip.frequency + 1e-3), clip.samples) : 0; }
            set { time = clip ? (float)value / clip.frequency : 0f; }
        }
    }
}
