using System;
using NAudio.Wave;
using UnityEngine;
namespace Text2Audio
{
    public class NAudioPlayer
    {
        static NAudioPlayer _instance;
        public static NAudioPlayer Instance
        {
            // Lazily creates the single shared player on first access and returns that same
            // instance afterwards.
            get { if (_instance == null) { _instance = new NAudioPlayer(); } return _instance; }

        }

        private IWavePlayer _playbackDevice;
        private WaveStream _fileStream;

        public NAudioPlayer()
        {
            CreateDevice();
        }

        public void CreateDevice()
        {
            // WaveOut takes DesiredLatency in milliseconds, so output is buffered about 200 ms
            // ahead.
            _playbackDevice = new WaveOut { DesiredLatency = 200 };
        }

        public void OpenFile(string fileName)
        {
            try
            {
                // Releases any earlier stream first, so only one file is held open at a time.
                CloseFile();
                var inputStream = new AudioFileReader(fileName);
                _fileStream = inputStream;
                var sampleAggregator = new SampleAggregator(inputStream, 1024);
                // The sample rate divided by 100 gives, for 44100 Hz, a count of 441.
                sampleAggregator.NotificationCount = inputStream.WaveFormat.SampleRate / 100;
                sampleAggregator.PerformFFT = true;

                _playbackDevice.Init(sampleAggregator);
            }
            catch (Exception)
            {
                // On any failure the stream is released and _fileStream left null; the exception
                // is not rethrown.
                CloseFile();
            }
        }

        public void Play()
        {
            // Calling Play while already playing does nothing.
            if ((_playbackDevice != null) && (_playbackDevice.PlaybackState != PlaybackState.Playing))
            {
                _playbackDevice?.Play();
            }
        }

        public void Pause()
        {
            _playbackDevice?.Pause();
        }


        public void Stop()
        {
            _playbackDevice?.Stop();
            if (_fileStream != null)
            {
                // Rewinds the stream so the next Play starts from the beginning.
                _fileStream.Position = 0;
            }
        }

        public void Dispose()
        {
            Stop();
            CloseFile();
            _playbackDevice?.Dispose();
            // With the device null, Play, Pause and Stop do nothing until CreateDevice is called
            // again.
            _playbackDevice = null;
        }

        private void CloseFile()
        {
            _fileStream?.Dispose();
            _fileStream = null;
        }

    }

    
}
