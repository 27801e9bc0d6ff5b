using System;
using NAudio.Wave;
using NLayer;

namespace AudioFactory
{
    /// <summary>
    /// MP3 help for the Windows players, whose engine reads no MP3: the length of an MP3 file and its conversion to a
    /// 16-bit WAV beside it (decoded by NLayer, written by NAudio).
    /// </summary>
    internal static class NAudioUtils
    {
        public static void GetMp3Length(string path, Action<string, float> callback)
        {
            try
            {
                using (var mp3 = new MpegFile(path))
                {
                    callback?.Invoke(string.Empty, (float) mp3.Duration.TotalSeconds);
                }
            }
            catch (Exception e)
            {
                callback?.Invoke(e.Message, 0);
            }
        }

        public static void CreateWaveFromMp3(string wavPath, string mp3Path)
        {
            using (var mp3 = new MpegFile(mp3Path))
            using (var writer = new WaveFileWriter(wavPath, new WaveFormat(mp3.SampleRate, 16, mp3.Channels)))
            {
                var buffer = new float[4096];
                int count;
                while ((count = mp3.ReadSamples(buffer, 0, buffer.Length)) > 0)
                {
                    writer.WriteSamples(buffer, 0, count);
                }
            }
        }
    }
}
