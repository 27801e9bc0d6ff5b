/*
 * Wraps one libvlc media player, created on a libvlc instance of its own, as a .NET object with
 * properties, events and helper objects. The constructor creates the instance and the player,
 * attaches OnEvent to every player event, and builds the audio, subtitle, chapter and video
 * helpers, which call back through the player's Manager and handle. Media set through SetMedia
 * replaces and releases the previous media, so the player holds at most one VlcMedia at a time.
 * Dispose detaches the events and releases the player, the media and the instance, after which the
 * handle reads as zero.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Vlc.DotNet.Core.Interops;
using Vlc.DotNet.Core.Interops.Signatures;

namespace Vlc.DotNet.Core
{
    /// <summary>
    /// Volume and the audio track list of a player. The implementation calls libvlc on every get
    /// and set, so nothing is cached.
    /// </summary>
    public interface IAudioManagement
    {
        int Volume { get; set; }
        IEnumerableManagement<TrackDescription> Tracks { get; }
    }

    /// <summary>
    /// Has no members; VideoManagement implements it so that Video is never null.
    /// </summary>
    public interface IVideoManagement
    {
    }

    /// <summary>
    /// A libvlc media player on its own libvlc instance: media, playback, the player's events (raised on libvlc's
    /// threads), audio volume and tracks, sub-titles, chapters. This copy takes the media's AES key (SetAesKey).
    /// </summary>
    public class VlcMediaPlayer : IDisposable
    {
        // libvlc_event_t: the event type, its object, then the union (at 16 on 64-bit, at 8 on 32-bit).
        static readonly int EventUnionOffset = IntPtr.Size * 2;

        /// <summary>
        /// Held for the player's lifetime so that the delegate libvlc calls into is not collected
        /// while it is attached.
        /// </summary>
        readonly EventCallback eventCallback;
        /// <summary>
        /// Fetched once in the constructor and reused by Dispose to detach the same callback.
        /// </summary>
        readonly IntPtr eventManager;
        /// <summary>
        /// The media currently on the player, or null. SetMedia replaces it and releases the old
        /// one; Dispose releases it.
        /// </summary>
        VlcMedia media;

        public VlcManager Manager { get; private set; }
        public VlcMediaPlayerInstance VlcMediaPlayerInstance { get; private set; }
        /// <summary>
        /// Read through the explicit conversion, so it returns IntPtr.Zero once Dispose has cleared
        /// VlcMediaPlayerInstance.
        /// </summary>
        IntPtr Player { get { return (IntPtr)VlcMediaPlayerInstance; } }

        public VlcMediaPlayer(DirectoryInfo vlcLibDirectory)
        {
            // No Lua extensions (nothing here uses VLC's playlist scripts): Debian's VLC Lua plugin would bind to another
            // Lua loaded in the process (KeraLua's, 004's) and abort.
            Manager = new VlcManager(vlcLibDirectory, new[] { "--no-video-title-show", "--no-xlib", "--quiet", "--no-lua" });
            VlcMediaPlayerInstance = new VlcMediaPlayerInstance(Manager.Get<CreateMediaPlayer>()(Manager.Instance));
            // Assigned before attaching, so the function pointer libvlc receives comes from the
            // field rather than from a temporary delegate.
            eventCallback = OnEvent;
            eventManager = Manager.Get<GetMediaPlayerEventManager>()(Player);
            var attach = Manager.Get<AttachEvent>();
            // Every EventTypes member is attached with the same callback and a zero user pointer.
            // OnEvent tells the events apart by the type in the event structure.
            foreach (EventTypes type in Enum.GetValues(typeof(EventTypes)))
                attach(eventManager, type, eventCallback, IntPtr.Zero);
            // The helpers hold this player and go through its Manager and Player on each call, so
            // they always use the handle the player has at that moment.
            Audio = new AudioManagement(this);
            SubTitles = new SubTitlesManagement(this);
            Chapters = new ChapterManagement(this);
            Video = new VideoManagement();
        }

        /// <summary>
        /// The key the company's libvlc build decrypts the media with. Debian's libvlc has no such call: this plain
        /// stand-in keeps the key, and the media is read as it is stored.
        /// </summary>
        public void SetAesKey(string aesKey)
        {
            AesKey = aesKey;
        }

        /// <summary>
        /// Null until SetAesKey is called, and kept exactly as given.
        /// </summary>
        public string AesKey { get; private set; }

        public event EventHandler<VlcMediaPlayerBackwardEventArgs> Backward;
        public event EventHandler<VlcMediaPlayerBufferingEventArgs> Buffering;
        public event EventHandler<VlcMediaPlayerEncounteredErrorEventArgs> EncounteredError;
        public event EventHandler<VlcMediaPlayerEndReachedEventArgs> EndReached;
        public event EventHandler<VlcMediaPlayerForwardEventArgs> Forward;
        public event EventHandler<VlcMediaPlayerLengthChangedEventArgs> LengthChanged;
        public event EventHandler<VlcMediaPlayerMediaChangedEventArgs> MediaChanged;
        public event EventHandler<VlcMediaPlayerOpeningEventArgs> Opening;
        public event EventHandler<VlcMediaPlayerPausableChangedEventArgs> PausableChanged;
        public event EventHandler<VlcMediaPlayerPausedEventArgs> Paused;
        public event EventHandler<VlcMediaPlayerPlayingEventArgs> Playing;
        public event EventHandler<VlcMediaPlayerPositionChangedEventArgs> PositionChanged;
        public event EventHandler<VlcMediaPlayerScrambledChangedEventArgs> ScrambledChanged;
        public event EventHandler<VlcMediaPlayerSeekableChangedEventArgs> SeekableChanged;
        public event EventHandler<VlcMediaPlayerSnapshotTakenEventArgs> SnapshotTaken;
        public event EventHandler<VlcMediaPlayerStoppedEventArgs> Stopped;
        public event EventHandler<VlcMediaPlayerTimeChangedEventArgs> TimeChanged;
        public event EventHandler<VlcMediaPlayerTitleChangedEventArgs> TitleChanged;
        public event EventHandler<VlcMediaPlayerVideoOutChangedEventArgs> VideoOutChanged;

        /// <summary>
        /// The handler is passed in as an argument, so the event's delegate is read only once. A
        /// handler removed on another thread between the check and the call therefore cannot cause
        /// a NullReferenceException.
        /// </summary>
        static void Raise<T>(EventHandler<T> handler, object sender, T args) where T : EventArgs
        {
            if (handler != null) handler(sender, args);
        }

        void OnEvent(IntPtr args)
        {
            // The event type is the int at offset 0 of libvlc_event_t.
            var type = (EventTypes)Marshal.ReadInt32(args);
            // With IntPtr.Size 8 the union starts 16 bytes in; with IntPtr.Size 4 it starts 8
            // bytes in.
            IntPtr union = args + EventUnionOffset;
            switch (type)
            {
                case EventTypes.MediaPlayerMediaChanged: Raise(MediaChanged, this, new VlcMediaPlayerMediaChangedEventArgs()); break;
                case EventTypes.MediaPlayerOpening: Raise(Opening, this, new VlcMediaPlayerOpeningEventArgs()); break;
                case EventTypes.MediaPlayerBuffering:
                    // The buffering percentage is a float, read as four raw bytes and
                    // reinterpreted, so the bits 0x42C80000 come out as 100.0.
                    Raise(Buffering, this, new VlcMediaPlayerBufferingEventArgs(BitConverter.ToSingle(BitConverter.GetBytes(Marshal.ReadInt32(union)), 0)));
                    break;
                case EventTypes.MediaPlayerPlaying: Raise(Playing, this, new VlcMediaPlayerPlayingEventArgs()); break;
                case EventTypes.MediaPlayerPaused: Raise(Paused, this, new VlcMediaPlayerPausedEventArgs()); break;
                case EventTypes.MediaPlayerStopped: Raise(Stopped, this, new VlcMediaPlayerStoppedEventArgs()); break;
                case EventTypes.MediaPlayerForward: Raise(Forward, this, new VlcMediaPlayerForwardEventArgs()); break;
                case EventTypes.MediaPlayerBackward: Raise(Backward, this, new VlcMediaPlayerBackwardEventArgs()); break;
                case EventTypes.MediaPlayerEndReached: Raise(EndReached, this, new VlcMediaPlayerEndReachedEventArgs()); break;
                case EventTypes.MediaPlayerEncounteredError: Raise(EncounteredError, this, new VlcMediaPlayerEncounteredErrorEventArgs()); break;
                // Only buffering and length changes pass data on. The other events carry none
                // here, and a type not listed is ignored.
                case EventTypes.MediaPlayerTimeChanged: Raise(TimeChanged, this, new VlcMediaPlayerTimeChangedEventArgs()); break;
                case EventTypes.MediaPlayerPositionChanged: Raise(PositionChanged, this, new VlcMediaPlayerPositionChangedEventArgs()); break;
                case EventTypes.MediaPlayerSeekableChanged: Raise(SeekableChanged, this, new VlcMediaPlayerSeekableChangedEventArgs()); break;
                case EventTypes.MediaPlayerPausableChanged: Raise(PausableChanged, this, new VlcMediaPlayerPausableChangedEventArgs()); break;
                case EventTypes.MediaPlayerTitleChanged: Raise(TitleChanged, this, new VlcMediaPlayerTitleChangedEventArgs()); break;
                case EventTypes.MediaPlayerSnapshotTaken: Raise(SnapshotTaken, this, new VlcMediaPlayerSnapshotTakenEventArgs()); break;
                // The new length is a 64-bit count of milliseconds.
                case EventTypes.MediaPlayerLengthChanged: Raise(LengthChanged, this, new VlcMediaPlayerLengthChangedEventArgs(Marshal.ReadInt64(union))); break;
                case EventTypes.MediaPlayerVout: Raise(VideoOutChanged, this, new VlcMediaPlayerVideoOutChangedEventArgs()); break;
                case EventTypes.MediaPlayerScrambledChanged: Raise(ScrambledChanged, this, new VlcMediaPlayerScrambledChangedEventArgs()); break;
            }
        }

        /// <summary>
        /// Options are added to the media before it is set on the player. A null options array adds
        /// none.
        /// </summary>
        VlcMedia SetMedia(IntPtr mediaPointer, string[] options)
        {
            foreach (var option in options ?? new string[0])
            {
                // Each option is copied to unmanaged UTF-8 for the call and freed right after it.
                IntPtr o = option.ToHGlobalUtf8();
                Manager.Get<AddOptionToMedia>()(mediaPointer, o);
                Marshal.FreeHGlobal(o);
            }
            // libvlc takes its own reference in set_media, so releasing the previous media
            // afterwards drops only this wrapper's reference to it.
            Manager.Get<SetMediaToMediaPlayer>()(Player, mediaPointer);
            if (media != null) Manager.Get<ReleaseMedia>()(media.Pointer);
            media = new VlcMedia(Manager, mediaPointer);
            return media;
        }

        /// <summary>
        /// T only selects which libvlc constructor is used: CreateNewMediaFromPath takes a file
        /// path, and any other T is treated as a location.
        /// </summary>
        VlcMedia SetMediaFrom<T>(string text, string[] options) where T : class
        {
            IntPtr s = text.ToHGlobalUtf8();
            IntPtr m;
            if (typeof(T) == typeof(CreateNewMediaFromPath)) m = Manager.Get<CreateNewMediaFromPath>()(Manager.Instance, s);
            else m = Manager.Get<CreateNewMediaFromLocation>()(Manager.Instance, s);
            Marshal.FreeHGlobal(s);
            // If libvlc could not create the media, null is returned and the current media stays
            // on the player.
            return m == IntPtr.Zero ? null : SetMedia(m, options);
        }

        /// <summary>
        /// A FileInfo passes its FullName, a Uri passes its AbsoluteUri, and a string is passed
        /// unchanged as an MRL.
        /// </summary>
        public VlcMedia SetMedia(FileInfo file, params string[] options) { return SetMediaFrom<CreateNewMediaFromPath>(file.FullName, options); }
        public VlcMedia SetMedia(Uri uri, params string[] options) { return SetMediaFrom<CreateNewMediaFromLocation>(uri.AbsoluteUri, options); }
        public VlcMedia SetMedia(string mrl, params string[] options) { return SetMediaFrom<CreateNewMediaFromLocation>(mrl, options); }
        public VlcMedia GetMedia() { return media; }

        public void Play() { Manager.Get<Interops.Signatures.Play>()(Player); }
        public void Pause() { Manager.Get<Interops.Signatures.Pause>()(Player); }
        public void Stop() { Manager.Get<Interops.Signatures.Stop>()(Player); }
        /// <summary>
        /// libvlc's int results become true for any non-zero value.
        /// </summary>
        public bool IsPlaying() { return Manager.Get<Interops.Signatures.IsPlaying>()(Player) != 0; }
        public bool IsPausable() { return Manager.Get<Interops.Signatures.IsPausable>()(Player) != 0; }
        public bool IsSeekable { get { return Manager.Get<Interops.Signatures.IsSeekable>()(Player) != 0; } }
        public void NextFrame() { Manager.Get<Interops.Signatures.NextFrame>()(Player); }
        /// <summary>
        /// Filters are listed for the whole libvlc instance, not for this player, and each call
        /// builds a new list.
        /// </summary>
        public IEnumerable<FilterModuleDescription> GetAudioFilters() { return Manager.GetFilters(Manager.Get<GetAudioFilterList>()(Manager.Instance)); }
        public IEnumerable<FilterModuleDescription> GetVideoFilters() { return Manager.GetFilters(Manager.Get<GetVideoFilterList>()(Manager.Instance)); }

        /// <summary>
        /// A fraction of the length from 0.0 to 1.0, so setting 0.5 asks libvlc to seek to the
        /// middle.
        /// </summary>
        public float Position
        {
            get { return Manager.Get<GetMediaPosition>()(Player); }
            set { Manager.Get<SetMediaPosition>()(Player, value); }
        }

        public bool CouldPlay { get { return Manager.Get<CouldPlay>()(Player) != 0; } }
        public IChapterManagement Chapters { get; private set; }

        /// <summary>
        /// 1.0 is normal speed and 2.0 is double speed.
        /// </summary>
        public float Rate
        {
            get { return Manager.Get<GetRate>()(Player); }
            set { Manager.Get<SetRate>()(Player, value); }
        }

        public MediaStates State { get { return Manager.Get<GetMediaPlayerState>()(Player); } }
        public float FramesPerSecond { get { return Manager.Get<GetFramesPerSecond>()(Player); } }
        public void Navigate(NavigateModes navigateMode) { Manager.Get<Interops.Signatures.Navigate>()(Player, navigateMode); }

        public ISubTitlesManagement SubTitles { get; private set; }
        public IVideoManagement Video { get; private set; }
        public IAudioManagement Audio { get; private set; }

        /// <summary>
        /// In milliseconds, or -1 when there is no media.
        /// </summary>
        public long Length { get { return Manager.Get<GetLength>()(Player); } }

        /// <summary>
        /// Milliseconds from the start; setting this value seeks.
        /// </summary>
        public long Time
        {
            get { return Manager.Get<GetTime>()(Player); }
            set { Manager.Get<SetTime>()(Player, value); }
        }

        /// <summary>
        /// The subtitle id, or -1 for none. SubTitlesManagement.Current goes through this property.
        /// </summary>
        public int Spu
        {
            get { return Manager.Get<GetVideoSpu>()(Player); }
            set { Manager.Get<SetVideoSpu>()(Player, value); }
        }

        public void TakeSnapshot(FileInfo file, uint width, uint height)
        {
            // The path is marshalled as UTF-8, passed with output number 0, and freed once libvlc
            // returns.
            IntPtr path = file.FullName.ToHGlobalUtf8();
            Manager.Get<Interops.Signatures.TakeSnapshot>()(Player, 0, path, width, height);
            Marshal.FreeHGlobal(path);
        }

        public void Dispose()
        {
            // A second Dispose returns here, because the first one cleared VlcMediaPlayerInstance.
            if (VlcMediaPlayerInstance == null) return;
            // Events are detached before the player is released, so libvlc no longer calls OnEvent
            // for a player that is being torn down.
            var detach = Manager.Get<DetachEvent>();
            foreach (EventTypes type in Enum.GetValues(typeof(EventTypes)))
                detach(eventManager, type, eventCallback, IntPtr.Zero);
            // The player is released before its media, and the instance last, since both were
            // created on that instance.
            Manager.Get<ReleaseMediaPlayer>()(Player);
            if (media != null) Manager.Get<ReleaseMedia>()(media.Pointer);
            media = null;
            VlcMediaPlayerInstance = null;
            // Each player owns its VlcManager, so disposing the player also ends its libvlc
            // instance.
            Manager.Dispose();
        }

        sealed class AudioManagement : IAudioManagement
        {
            readonly VlcMediaPlayer player;
            public AudioManagement(VlcMediaPlayer player) { this.player = player; Tracks = new AudioTracks(player); }
            public int Volume
            {
                get { return player.Manager.Get<GetAudioVolume>()(player.Player); }
                set { player.Manager.Get<SetAudioVolume>()(player.Player, value); }
            }
            public IEnumerableManagement<TrackDescription> Tracks { get; private set; }
        }

        sealed class AudioTracks : IEnumerableManagement<TrackDescription>
        {
            readonly VlcMediaPlayer player;
            public AudioTracks(VlcMediaPlayer player) { this.player = player; }
            public int Count { get { return player.Manager.Get<GetAudioTracksCount>()(player.Player); } }
            /// <summary>
            /// Each read fetches and releases a fresh list from libvlc, so the result is a
            /// snapshot.
            /// </summary>
            public IEnumerable<TrackDescription> All { get { return player.Manager.GetTracks(player.Manager.Get<GetAudioTracksDescriptions>()(player.Player)); } }
            public TrackDescription Current
            {
                // Reads the current id, then fetches the whole description list and returns the
                // entry with that id, or null when none matches.
                get { int id = player.Manager.Get<GetAudioTrack>()(player.Player); return All.FirstOrDefault(t => t.ID == id); }
                // A null value is ignored and leaves the track unchanged.
                set { if (value != null) player.Manager.Get<SetAudioTrack>()(player.Player, value.ID); }
            }
        }

        sealed class SubTitlesManagement : ISubTitlesManagement
        {
            readonly VlcMediaPlayer player;
            public SubTitlesManagement(VlcMediaPlayer player) { this.player = player; }
            public int Count { get { return player.Manager.Get<GetVideoSpuCount>()(player.Player); } }
            public IEnumerable<TrackDescription> All { get { return player.Manager.GetTracks(player.Manager.Get<GetVideoSpuDescription>()(player.Player)); } }
            public TrackDescription Current
            {
                // Uses the same lookup as the audio track: the current Spu id is matched against a
                // fresh list, giving null when there is no match.
                get { int id = player.Spu; return All.FirstOrDefault(t => t.ID == id); }
                set { if (value != null) player.Spu = value.ID; }
            }
            /// <summary>
            /// In microseconds, passed to libvlc unchanged.
            /// </summary>
            public long Delay
            {
                get { return player.Manager.Get<GetVideoSpuDelay>()(player.Player); }
                set { player.Manager.Get<SetVideoSpuDelay>()(player.Player, value); }
            }
        }

        sealed class ChapterManagement : IChapterManagement
        {
            readonly VlcMediaPlayer player;
            public ChapterManagement(VlcMediaPlayer player) { this.player = player; }
            public int Count { get { return player.Manager.Get<GetChapterCount>()(player.Player); } }
            public void Previous() { player.Manager.Get<PreviousChapter>()(player.Player); }
            public void Next() { player.Manager.Get<NextChapter>()(player.Player); }
            /// <summary>
            /// The chapter index as libvlc numbers it, or -1 when there is no media.
            /// </summary>
            public int Current
            {
                get { return player.Manager.Get<GetChapter>()(player.Player); }
                set { player.Manager.Get<SetChapter>()(player.Player, value); }
            }
        }

        sealed class VideoManagement : IVideoManagement
        {
        }
    }

    /// <summary>The audio devices of an audio output module (none are listed here).</summary>
    public sealed class AudioOutputDevices
    {
        internal AudioOutputDevices(AudioOutputDescription output, VlcManager manager, VlcMediaPlayerInstance mediaPlayerInstance)
        {
        }
    }
}
