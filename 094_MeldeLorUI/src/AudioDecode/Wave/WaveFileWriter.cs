using System.IO;
using NAudio.Wave;

namespace AudioDecode.Wave
{
    /// <summary>
    /// NAudio's WAV file writer (WaveFileWriter.CreateWaveFile writes a whole wave provider, such as an
    /// Mp3FileReader, to a file).
    /// </summary>
    public class WaveFileWriter : NAudio.Wave.WaveFileWriter
    {
        public WaveFileWriter(string filename, WaveFormat format) : base(filename, format)
        {
        }

        public WaveFileWriter(Stream outStream, WaveFormat format) : base(outStream, format)
        {
        }
    }
}
