using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using CustomTypeInterface;
using UnityEngine;
// using ResFactory.Utils; -- a namespace nothing in the tree holds and nothing here uses; a marker of it would hide 151's ResFactory class from every part that references 097
using Debug = UnityEngine.Debug;
using Graphics = System.Drawing.Graphics;
using Rectangle = System.Drawing.Rectangle;

namespace Vlc.DotNet.Core
{
    /// <summary>
    /// Wraps a VlcMediaPlayer so decoded video frames are rendered to memory as RV24 at a bounded
    /// size and handed to FrameChanged. It also forwards playback control, media details, snapshots
    /// and player events.
    /// </summary>
    public class VlcMediaPlayerWraper
    {
        VlcMediaPlayer mMediaPlayer;
        /// <summary>
        /// Subscribes to Playing at once, because the frame renderer is only created when playback
        /// first starts.
        /// </summary>
        public VlcMediaPlayerWraper(DirectoryInfo libDirectoryInfo, int maxWidth = 4096, int maxHeight = 4096, bool outOrginData = true)
        {
            mMediaPlayer = new VlcMediaPlayer(libDirectoryInfo);
            mMediaPlayer.Playing += OnPlaying;
            OutOrginData = outOrginData;
            SUPPORT_MAX_WIDTH = maxWidth;
            SUPPORT_MAX_HEIGHT = maxHeight;
        }

        private bool bInit = false;

        public void SetAesKey(string aesKey)
        {
            mMediaPlayer.SetAesKey(aesKey);
        }

        private int SUPPORT_MAX_WIDTH = 4096;//yuv420p约8多张,RGB约6张,增大则内存会爆,小机器会挂掉?,GTX 2080能力有上限
        private int SUPPORT_MAX_HEIGHT = 4096;

        MemoryRenderer mMemoryRenderer;

        public MemoryRenderer MemoryRenderer { get { return mMemoryRenderer; } }

        /// <summary>
        /// Caps the texture width at SUPPORT_MAX_WIDTH and derives the height from the source
        /// aspect ratio, never above the source height. For example, 7680x3840 with a 4096 cap
        /// gives a scale of 2.0, so Width is 4096 and Height is min(3840, 2048) = 2048.
        /// </summary>
        private void InitOutputTextureSize(int width, int height)
        {
            //指定视频纹理最大为上面
            var srcScale = width * 1f / height;
            Width = Math.Min(width, SUPPORT_MAX_WIDTH);
            Height = Math.Min(height, (int)(Width / srcScale));
            // The renderer is tied to this player's native instance and writes frames at the
            // capped Width x Height.
            if (mMemoryRenderer != null) mMemoryRenderer.Dispose();
            mMemoryRenderer = new MemoryRenderer(mMediaPlayer.Manager, (IntPtr)mMediaPlayer.VlcMediaPlayerInstance, Width, Height, OutOrginData);
#if UNITY_ANDROID && !UNITY_EDITOR
            // On Android VideoPlayer's texture is RGBA32, 4 bytes a pixel.
            mMemoryRenderer.SetFormat(new BitmapFormat(Width, Height, ChromaType.RGBA));
#else
            mMemoryRenderer.SetFormat(new BitmapFormat(Width, Height, ChromaType.RV24));
#endif
            mMemoryRenderer.SetCallback(OnNewFrameCallback);
        }

        private bool mFixedTextureSize = false;

        /// <summary>
        /// Sets the output size directly, and from then on OnPlaying ignores the sizes of video
        /// tracks.
        /// </summary>
        public void SetFixedTextureSize(int width, int height)
        {
            mFixedTextureSize = true;
            InitOutputTextureSize(width, height);
        }

        private void OnPlaying(object sender, VlcMediaPlayerPlayingEventArgs e)
        {
            Debug.LogFormat("VLC OnPlaying:{0}", bInit);
            // The output size is chosen only on the first Playing event of this wrapper. Later
            // Playing events, including those after SetMedia, keep the existing renderer and size.
            // After SetFixedTextureSize the size is already set and the tracks are not looked at.
            if (bInit || mFixedTextureSize) return;
            var trackInfosStructure = mMediaPlayer.GetMedia().TracksInformations;
            foreach (var track in trackInfosStructure)
            {
                if (track.Type == Interops.Signatures.MediaTrackTypes.Unknown)
                {
                    continue;
                }
                // Each video track creates a new renderer, so with several video tracks the last
                // one decides the output size.
                if (track.Type == Interops.Signatures.MediaTrackTypes.Video)
                {
                    InitOutputTextureSize((int)track.Video.Width, (int)track.Video.Height);
                    bInit = true;
                }
            }

            // No video track was found, for example with audio-only media or when no track details
            // are known yet, so a 2048x1024 output is used instead.
            if (!bInit)
            {
                InitOutputTextureSize(2048, 1024);
                bInit = true;
            }
        }

        /// <summary>
        /// Receives the width, height, byte size and buffer of each new frame.
        /// </summary>
        public OnFrameChanged FrameChanged { get; set; }

        /// <summary>
        /// Zero until InitOutputTextureSize has run.
        /// </summary>
        public int Width { get; private set; }

        public int Height { get; private set; }

        public bool OutOrginData { get; private set; }

        System.Action<IntPtr> _listener;

        IntPtr textureCreateListener;

        /// <summary>
        /// Runs for every decoded frame. If no FrameChanged handler is attached, the frame is
        /// dropped.
        /// </summary>
        private void OnNewFrameCallback(int width,int height,int size, byte[] buffer)
        {
            if (FrameChanged != null) FrameChanged(width,height,size, buffer);
        }

        /// <summary>
        /// Order matters here. The Playing handler is removed first so teardown cannot start a new
        /// renderer. The player is stopped before the renderer is released, and the player is
        /// disposed last because the renderer was built on its instance handle.
        /// </summary>
        public void Dispose()
        {
            mMediaPlayer.Playing -= OnPlaying;
            if (mMediaPlayer.IsPlaying()) mMediaPlayer.Stop();
            if (mMemoryRenderer != null) mMemoryRenderer.Dispose();
            mMediaPlayer.Dispose();
        }

        /// <summary>
        /// IntPtr.Zero until a renderer exists, which happens on the first Playing event or after
        /// SetFixedTextureSize.
        /// </summary>
        public IntPtr OrginFrame { get { return mMemoryRenderer != null ? mMemoryRenderer.OrginBytes:IntPtr.Zero; } }

        public byte[] CurrentFrame { get { return null; } }

        #region API

        public VlcMedia SetMedia(FileInfo file, params string[] options)
        {
            return mMediaPlayer.SetMedia(file, options);
        }

        public VlcMedia SetMedia(Uri uri, params string[] options)
        {
            return mMediaPlayer.SetMedia(uri, options);
        }

        public VlcMedia SetMedia(string mrl, params string[] options)
        {
            return mMediaPlayer.SetMedia(mrl, options);
        }

        public VlcMedia GetMedia()
        {
            return mMediaPlayer.GetMedia();
        }

        public void Play()
        {
            mMediaPlayer.Play();
        }

        public void Pause()
        {
            mMediaPlayer.Pause();
        }

        public void Stop()
        {
            mMediaPlayer.Stop();
        }

        public bool IsPlaying()
        {
            return mMediaPlayer.IsPlaying();
        }

        public bool IsPausable()
        {
            return mMediaPlayer.IsPausable();
        }

        public void NextFrame()
        {
            mMediaPlayer.NextFrame();
        }

        public IEnumerable<FilterModuleDescription> GetAudioFilters()
        {
            return mMediaPlayer.GetAudioFilters();
        }

        public IEnumerable<FilterModuleDescription> GetVideoFilters()
        {
            return mMediaPlayer.GetVideoFilters();
        }

        public float Position
        {
            get { return mMediaPlayer.Position; }
            set { mMediaPlayer.Position = value; }
        }

        public bool CouldPlay { get { return mMediaPlayer.CouldPlay; } }
        public IChapterManagement Chapters { get { return mMediaPlayer.Chapters; } }

        public float Rate
        {
            get { return mMediaPlayer.Rate; }
            set { mMediaPlayer.Rate = value; }
        }

        public Interops.Signatures.MediaStates State { get { return mMediaPlayer.State; } }

        public float FramesPerSecond { get { return mMediaPlayer.FramesPerSecond; } }
        public bool IsSeekable { get { return mMediaPlayer.IsSeekable; } }

        public void Navigate(Interops.Signatures.NavigateModes navigateMode)
        {
            mMediaPlayer.Navigate(navigateMode);
        }

        public ISubTitlesManagement SubTitles { get { return mMediaPlayer.SubTitles; } }
        public IVideoManagement Video { get { return mMediaPlayer.Video; } }
        public IAudioManagement Audio { get { return mMediaPlayer.Audio; } }

        public long Length { get { return mMediaPlayer.Length; } }

        public long Time
        {
            get { return mMediaPlayer.Time; }
            set { mMediaPlayer.Time = value; }
        }

        public int Spu
        {
            get { return mMediaPlayer.Spu; }
            set { mMediaPlayer.Spu = value; }
        }

        public void TakeSnapshot(FileInfo file)
        {
            // In LibVLC, a width and height of 0 mean the snapshot keeps the video's original
            // size.
            mMediaPlayer.TakeSnapshot(file, 0, 0);
        }

        public void TakeSnapshot(FileInfo file, uint width, uint height)
        {
            mMediaPlayer.TakeSnapshot(file, width, height);
        }

        public void RegisterBackwardEvent(EventHandler<VlcMediaPlayerBackwardEventArgs> ev)
        {
            mMediaPlayer.Backward += ev;
        }

        public void UnregisterBackwardEvent(EventHandler<VlcMediaPlayerBackwardEventArgs> ev)
        {
            mMediaPlayer.Backward -= ev;
        }

        public void RegisterBufferingEvent(EventHandler<VlcMediaPlayerBufferingEventArgs> ev)
        {
            mMediaPlayer.Buffering += ev;
        }

        public void UnregisterBufferingEvent(EventHandler<VlcMediaPlayerBufferingEventArgs> ev)
        {
            mMediaPlayer.Buffering -= ev;
        }

        public void RegisterEncounteredErrorEvent(EventHandler<VlcMediaPlayerEncounteredErrorEventArgs> ev)
        {
            mMediaPlayer.EncounteredError += ev;
        }

        public void UnregisterEncounteredErrorEvent(EventHandler<VlcMediaPlayerEncounteredErrorEventArgs> ev)
        {
            mMediaPlayer.EncounteredError -= ev;
        }

        public void RegisterEndReachedEvent(EventHandler<VlcMediaPlayerEndReachedEventArgs> ev)
        {
            mMediaPlayer.EndReached += ev;
        }

        public void UnregisterEndReachedEvent(EventHandler<VlcMediaPlayerEndReachedEventArgs> ev)
        {
            mMediaPlayer.EndReached -= ev;
        }

        public void RegisterForwardEvent(EventHandler<VlcMediaPlayerForwardEventArgs> ev)
        {
            mMediaPlayer.Forward += ev;
        }

        public void UnregisterForwardEvent(EventHandler<VlcMediaPlayerForwardEventArgs> ev)
        {
            mMediaPlayer.Forward -= ev;
        }

        public void RegisterLengthChangedEvent(EventHandler<VlcMediaPlayerLengthChangedEventArgs> ev)
        {
            mMediaPlayer.LengthChanged += ev;
        }

        public void UnregisterLengthChangedEvent(EventHandler<VlcMediaPlayerLengthChangedEventArgs> ev)
        {
            mMediaPlayer.LengthChanged -= ev;
        }

        public void RegisterMediaChangedEvent(EventHandler<VlcMediaPlayerMediaChangedEventArgs> ev)
        {
            mMediaPlayer.MediaChanged += ev;
        }

        public void UnregisterMediaChangedEvent(EventHandler<VlcMediaPlayerMediaChangedEventArgs> ev)
        {
            mMediaPlayer.MediaChanged -= ev;
        }

        public void RegisterOpeningEvent(EventHandler<VlcMediaPlayerOpeningEventArgs> ev)
        {
            mMediaPlayer.Opening += ev;
        }

        public void UnregisterOpeningEvent(EventHandler<VlcMediaPlayerOpeningEventArgs> ev)
        {
            mMediaPlayer.Opening -= ev;
        }

        public void RegisterPausableChangedEvent(EventHandler<VlcMediaPlayerPausableChangedEventArgs> ev)
        {
            mMediaPlayer.PausableChanged += ev;
        }

        public void UnregisterPausableChangedEvent(EventHandler<VlcMediaPlayerPausableChangedEventArgs> ev)
        {
            mMediaPlayer.PausableChanged -= ev;
        }

        public void RegisterPausedEvent(EventHandler<VlcMediaPlayerPausedEventArgs> ev)
        {
            mMediaPlayer.Paused += ev;
        }

        public void UnregisterPausedEvent(EventHandler<VlcMediaPlayerPausedEventArgs> ev)
        {
            mMediaPlayer.Paused -= ev;
        }

        /// <summary>
        /// Handlers added here share the Playing event with the internal handler that sets up the
        /// renderer.
        /// </summary>
        public void RegisterPlayingEvent(EventHandler<VlcMediaPlayerPlayingEventArgs> ev)
        {
            mMediaPlayer.Playing += ev;
        }

        public void UnregisterPlayingEvent(EventHandler<VlcMediaPlayerPlayingEventArgs> ev)
        {
            mMediaPlayer.Playing -= ev;
        }

        public void RegisterPositionChangedEvent(EventHandler<VlcMediaPlayerPositionChangedEventArgs> ev)
        {
            mMediaPlayer.PositionChanged += ev;
        }

        public void UnregisterPositionChangedEvent(EventHandler<VlcMediaPlayerPositionChangedEventArgs> ev)
        {
            mMediaPlayer.PositionChanged -= ev;
        }

        public void RegisterScrambledChangedEvent(EventHandler<VlcMediaPlayerScrambledChangedEventArgs> ev)
        {
            mMediaPlayer.ScrambledChanged += ev;
        }

        public void UnregisterScrambledChangedEvent(EventHandler<VlcMediaPlayerScrambledChangedEventArgs> ev)
        {
            mMediaPlayer.ScrambledChanged -= ev;
        }

        public void RegisterSeekableChangedEvent(EventHandler<VlcMediaPlayerSeekableChangedEventArgs> ev)
        {
            mMediaPlayer.SeekableChanged += ev;
        }

        public void UnregisterSeekableChangedEvent(EventHandler<VlcMediaPlayerSeekableChangedEventArgs> ev)
        {
            mMediaPlayer.SeekableChanged -= ev;
        }

        public void RegisterSnapshotTakenEvent(EventHandler<VlcMediaPlayerSnapshotTakenEventArgs> ev)
        {
            mMediaPlayer.SnapshotTaken += ev;
        }

        public void UnregisterSnapshotTakenEvent(EventHandler<VlcMediaPlayerSnapshotTakenEventArgs> ev)
        {
            mMediaPlayer.SnapshotTaken -= ev;
        }

        public void RegisterStoppedEvent(EventHandler<VlcMediaPlayerStoppedEventArgs> ev)
        {
            mMediaPlayer.Stopped += ev;
        }

        public void UnregisterStoppedEvent(EventHandler<VlcMediaPlayerStoppedEventArgs> ev)
        {
            mMediaPlayer.Stopped -= ev;
        }

        public void RegisterTimeChangedEvent(EventHandler<VlcMediaPlayerTimeChangedEventArgs> ev)
        {
            mMediaPlayer.TimeChanged += ev;
        }

        public void UnregisterTimeChangedEvent(EventHandler<VlcMediaPlayerTimeChangedEventArgs> ev)
        {
            mMediaPlayer.TimeChanged -= ev;
        }

        public void RegisterTitleChangedEvent(EventHandler<VlcMediaPlayerTitleChangedEventArgs> ev)
        {
            mMediaPlayer.TitleChanged += ev;
        }

        public void UnregisterTitleChangedEvent(EventHandler<VlcMediaPlayerTitleChangedEventArgs> ev)
        {
            mMediaPlayer.TitleChanged -= ev;
        }

        public void RegisterVideoOutChangedEvent(EventHandler<VlcMediaPlayerVideoOutChangedEventArgs> ev)
        {
            mMediaPlayer.VideoOutChanged += ev;
        }

        public void UnregisterVideoOutChangedEvent(EventHandler<VlcMediaPlayerVideoOutChangedEventArgs> ev)
        {
            mMediaPlayer.VideoOutChanged -= ev;
        }

        #endregion API

    }
}
