using System;
using NAudio.Dsp;
using NAudio.Wave;

namespace Text2Audio
{
    /// <summary>
    /// Sits between a file and the output device and passes every sample on unchanged; with PerformFFT it takes the
    /// spectrum of each block of fftLength samples (nothing in the tree reads it or the notification count).
    /// </summary>
    public class SampleAggregator : ISampleProvider
    {
        private readonly ISampleProvider _source;
        private readonly Complex[] _fftBuffer;
        private readonly int _fftM;
        private int _fftPos;

        public SampleAggregator(ISampleProvider source, int fftLength = 1024)
        {
            if ((fftLength & (fftLength - 1)) != 0 || fftLength < 2)
                throw new ArgumentException("FFT length must be a power of two", "fftLength");
            _source = source;
            _fftBuffer = new Complex[fftLength];
            _fftM = (int)Math.Log(fftLength, 2.0);
            NotificationCount = 1;
        }

        /// <summary>Samples per notification.</summary>
        public int NotificationCount { get; set; }

        public bool PerformFFT { get; set; }

        public WaveFormat WaveFormat { get { return _source.WaveFormat; } }

        public int Read(float[] buffer, int offset, int count)
        {
            int read = _source.Read(buffer, offset, count);
            for (int i = 0; i < read; i++)
                Add(buffer[offset + i]);
            return read;
        }

        private void Add(float value)
        {
            if (PerformFFT)
            {
                // Hann window over the block.
                _fftBuffer[_fftPos].X = (float)(value * FastFourierTransform.HannWindow(_fftPos, _fftBuffer.Length));
                _fftBuffer[_fftPos].Y = 0;
                if (++_fftPos >= _fftBuffer.Length)
                {
                    _fftPos = 0;
                    FastFourierTransform.FFT(true, _fftM, _fftBuffer);
                }
            }
        }
    }
}
