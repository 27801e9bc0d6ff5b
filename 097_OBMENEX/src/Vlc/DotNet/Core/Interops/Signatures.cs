/*
 * Declares, as delegate types, the C signatures of the libvlc 3 exports that VlcManager binds at
 * run time, plus the enums and structures that cross the native boundary with them. Each delegate
 * names its export in [LibVlcFunction] and uses the Cdecl convention. VlcManager.Get<T> reads that
 * name, finds the export in the loaded library, wraps it as a delegate of type T and caches it by
 * type. Parameter and return types must match the native declarations exactly, because nothing
 * checks them at run time. The structures are read from native memory with Marshal.PtrToStructure,
 * so their field order and sizes must follow libvlc's layout.
 */
using System;
using System.Runtime.InteropServices;

namespace Vlc.DotNet.Core.Interops.Signatures
{
    // The libvlc 3 calls VlcManager makes beside those declared in VlcMediaPlayerWraper.2.cs, in the same form.
    [LibVlcFunction("libvlc_release")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate void ReleaseInstance(IntPtr instance);
    /// <summary>
    /// Drops one reference to a media. VlcMediaPlayer calls it on the previous media after a new
    /// one is set, and again on Dispose.
    /// </summary>
    [LibVlcFunction("libvlc_media_release")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate void ReleaseMedia(IntPtr mediaInstance);
    /// <summary>
    /// Returns the track count and, through tracks, an array of that many pointers to
    /// libvlc_media_track_t. The array must be handed back to ReleaseMediaTracks with the same
    /// count.
    /// </summary>
    [LibVlcFunction("libvlc_media_tracks_get")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate uint GetMediaTracks(IntPtr mediaInstance, out IntPtr tracks);
    [LibVlcFunction("libvlc_media_tracks_release")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate void ReleaseMediaTracks(IntPtr tracks, uint count);
    [LibVlcFunction("libvlc_media_player_release")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate void ReleaseMediaPlayer(IntPtr mediaPlayerInstance);
    /// <summary>
    /// libvlc_media_player_set_media takes its own reference to the media, which is why the caller
    /// can release the media it replaced.
    /// </summary>
    [LibVlcFunction("libvlc_media_player_set_media")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate void SetMediaToMediaPlayer(IntPtr mediaPlayerInstance, IntPtr mediaInstance);
    [LibVlcFunction("libvlc_media_player_get_media")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate IntPtr GetMediaFromMediaPlayer(IntPtr mediaPlayerInstance);
    /// <summary>
    /// The event manager belongs to the player. VlcMediaPlayer attaches and detaches on it but
    /// never frees it on its own.
    /// </summary>
    [LibVlcFunction("libvlc_media_player_event_manager")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate IntPtr GetMediaPlayerEventManager(IntPtr mediaPlayerInstance);
    /// <summary>
    /// Returns 0 when playback starts and -1 on error.
    /// </summary>
    [LibVlcFunction("libvlc_media_player_play")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate int Play(IntPtr mediaPlayerInstance);
    [LibVlcFunction("libvlc_media_player_pause")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate void Pause(IntPtr mediaPlayerInstance);
    [LibVlcFunction("libvlc_media_player_stop")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate void Stop(IntPtr mediaPlayerInstance);
    /// <summary>
    /// These three return a C int used as a boolean; the wrappers turn any non-zero value into
    /// true.
    /// </summary>
    [LibVlcFunction("libvlc_media_player_is_playing")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate int IsPlaying(IntPtr mediaPlayerInstance);
    [LibVlcFunction("libvlc_media_player_can_pause")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate int IsPausable(IntPtr mediaPlayerInstance);
    [LibVlcFunction("libvlc_media_player_is_seekable")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate int IsSeekable(IntPtr mediaPlayerInstance);
    [LibVlcFunction("libvlc_media_player_next_frame")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate void NextFrame(IntPtr mediaPlayerInstance);
    /// <summary>
    /// Length and time are in milliseconds, and libvlc returns -1 when there is no media.
    /// </summary>
    [LibVlcFunction("libvlc_media_player_get_length")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate long GetLength(IntPtr mediaPlayerInstance);
    [LibVlcFunction("libvlc_media_player_get_time")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate long GetTime(IntPtr mediaPlayerInstance);
    [LibVlcFunction("libvlc_media_player_set_time")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate void SetTime(IntPtr mediaPlayerInstance, long time);
    /// <summary>
    /// The position is a fraction of the length, from 0.0 at the start to 1.0 at the end.
    /// </summary>
    [LibVlcFunction("libvlc_media_player_get_position")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate float GetMediaPosition(IntPtr mediaPlayerInstance);
    [LibVlcFunction("libvlc_media_player_set_position")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate void SetMediaPosition(IntPtr mediaPlayerInstance, float position);
    [LibVlcFunction("libvlc_media_player_get_rate")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate float GetRate(IntPtr mediaPlayerInstance);
    /// <summary>
    /// Returns 0 when the rate is accepted and -1 otherwise.
    /// </summary>
    [LibVlcFunction("libvlc_media_player_set_rate")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate int SetRate(IntPtr mediaPlayerInstance, float rate);
    /// <summary>
    /// The native libvlc_state_t is an int, which MediaStates matches through its default int base
    /// type.
    /// </summary>
    [LibVlcFunction("libvlc_media_player_get_state")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate MediaStates GetMediaPlayerState(IntPtr mediaPlayerInstance);
    [LibVlcFunction("libvlc_media_player_get_fps")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate float GetFramesPerSecond(IntPtr mediaPlayerInstance);
    [LibVlcFunction("libvlc_media_player_navigate")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate void Navigate(IntPtr mediaPlayerInstance, NavigateModes navigate);
    [LibVlcFunction("libvlc_media_player_get_chapter_count")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate int GetChapterCount(IntPtr mediaPlayerInstance);
    [LibVlcFunction("libvlc_media_player_get_chapter")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate int GetChapter(IntPtr mediaPlayerInstance);
    [LibVlcFunction("libvlc_media_player_set_chapter")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate void SetChapter(IntPtr mediaPlayerInstance, int chapter);
    [LibVlcFunction("libvlc_media_player_previous_chapter")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate void PreviousChapter(IntPtr mediaPlayerInstance);
    [LibVlcFunction("libvlc_media_player_next_chapter")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate void NextChapter(IntPtr mediaPlayerInstance);
    /// <summary>
    /// lock, unlock and display are native function pointers, and opaque is passed back to each of
    /// them. MemoryRenderer supplies pointers made from delegates that it keeps alive in fields.
    /// </summary>
    [LibVlcFunction("libvlc_video_set_callbacks")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate void SetVideoCallbacks(IntPtr mediaPlayerInstance, IntPtr @lock, IntPtr unlock, IntPtr display, IntPtr opaque);
    /// <summary>
    /// chroma points to a four-letter, NUL-terminated chroma name. pitch is bytes per row, so 1920
    /// RV32 pixels give 7680.
    /// </summary>
    [LibVlcFunction("libvlc_video_set_format")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate void SetVideoFormat(IntPtr mediaPlayerInstance, IntPtr chroma, uint width, uint height, uint pitch);
    /// <summary>
    /// num picks the video output. filePath is a NUL-terminated UTF-8 path that the caller
    /// allocates and frees.
    /// </summary>
    [LibVlcFunction("libvlc_video_take_snapshot")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate int TakeSnapshot(IntPtr mediaPlayerInstance, uint num, IntPtr filePath, uint width, uint height);
    /// <summary>
    /// The subtitle id, where -1 means none.
    /// </summary>
    [LibVlcFunction("libvlc_video_get_spu")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate int GetVideoSpu(IntPtr mediaPlayerInstance);
    [LibVlcFunction("libvlc_video_set_spu")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate int SetVideoSpu(IntPtr mediaPlayerInstance, int spu);
    [LibVlcFunction("libvlc_video_get_spu_count")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate int GetVideoSpuCount(IntPtr mediaPlayerInstance);
    /// <summary>
    /// Returns a linked list of libvlc_track_description_t, which must be released with
    /// ReleaseTrackDescription.
    /// </summary>
    [LibVlcFunction("libvlc_video_get_spu_description")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate IntPtr GetVideoSpuDescription(IntPtr mediaPlayerInstance);
    /// <summary>
    /// The subtitle delay is in microseconds.
    /// </summary>
    [LibVlcFunction("libvlc_video_get_spu_delay")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate long GetVideoSpuDelay(IntPtr mediaPlayerInstance);
    [LibVlcFunction("libvlc_video_set_spu_delay")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate int SetVideoSpuDelay(IntPtr mediaPlayerInstance, long delay);
    [LibVlcFunction("libvlc_audio_get_volume")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate int GetAudioVolume(IntPtr mediaPlayerInstance);
    [LibVlcFunction("libvlc_audio_set_volume")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate int SetAudioVolume(IntPtr mediaPlayerInstance, int volume);
    [LibVlcFunction("libvlc_audio_get_track")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate int GetAudioTrack(IntPtr mediaPlayerInstance);
    [LibVlcFunction("libvlc_audio_set_track")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate int SetAudioTrack(IntPtr mediaPlayerInstance, int trackId);
    [LibVlcFunction("libvlc_audio_get_track_count")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate int GetAudioTracksCount(IntPtr mediaPlayerInstance);
    /// <summary>
    /// Uses the same list form and release rule as the subtitle description list.
    /// </summary>
    [LibVlcFunction("libvlc_audio_get_track_description")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate IntPtr GetAudioTracksDescriptions(IntPtr mediaPlayerInstance);
    [LibVlcFunction("libvlc_track_description_list_release")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate void ReleaseTrackDescription(IntPtr trackDescription);
    /// <summary>
    /// These two take the libvlc instance, not a player, and return a libvlc_module_description_t
    /// list that is released with ReleaseModuleDescription.
    /// </summary>
    [LibVlcFunction("libvlc_audio_filter_list_get")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate IntPtr GetAudioFilterList(IntPtr instance);
    [LibVlcFunction("libvlc_video_filter_list_get")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate IntPtr GetVideoFilterList(IntPtr instance);
    [LibVlcFunction("libvlc_module_description_list_release")] [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate void ReleaseModuleDescription(IntPtr moduleDescription);
}

namespace Vlc.DotNet.Core.Interops.Signatures
{
    /// <summary>libvlc_event_e: the media player's events (libvlc 3).</summary>
    public enum EventTypes
    {
        /// <summary>
        /// Only the first member has an explicit value, and each following one counts up by one, so
        /// MediaPlayerPlaying is 0x104 and MediaPlayerEndReached is 0x109. The members must
        /// therefore stay in libvlc's order. VlcMediaPlayer attaches and detaches every member
        /// through Enum.GetValues, so a member added here is attached too.
        /// </summary>
        MediaPlayerMediaChanged = 0x100, MediaPlayerNothingSpecial, MediaPlayerOpening, MediaPlayerBuffering,
        MediaPlayerPlaying, MediaPlayerPaused, MediaPlayerStopped, MediaPlayerForward, MediaPlayerBackward,
        MediaPlayerEndReached, MediaPlayerEncounteredError, MediaPlayerTimeChanged, MediaPlayerPositionChanged,
        MediaPlayerSeekableChanged, MediaPlayerPausableChanged, MediaPlayerTitleChanged, MediaPlayerSnapshotTaken,
        MediaPlayerLengthChanged, MediaPlayerVout, MediaPlayerScrambledChanged,
    }

    /// <summary>libvlc_state_t.</summary>
    public enum MediaStates { NothingSpecial, Opening, Buffering, Playing, Paused, Stopped, Ended, Error }

    /// <summary>libvlc_track_type_t.</summary>
    public enum MediaTrackTypes { Unknown = -1, Audio = 0, Video = 1, Text = 2 }

    /// <summary>libvlc_navigate_mode_t.</summary>
    public enum NavigateModes { Activate, Up, Down, Left, Right, Popup }

    /// <summary>libvlc_module_description_t (a linked list).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ModuleDescriptionStructure
    {
        /// <summary>
        /// Each of these fields is a pointer to a NUL-terminated C string, or null.
        /// </summary>
        public IntPtr Name;
        public IntPtr ShortName;
        public IntPtr LongName;
        public IntPtr Help;
        /// <summary>
        /// Null on the last module, which ends the walk in VlcManager.GetFilters.
        /// </summary>
        public IntPtr NextModule;
    }

    /// <summary>libvlc_track_description_t (a linked list).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct TrackDescriptionStructure
    {
        /// <summary>
        /// On 64-bit the runtime pads four bytes after Id, so Name sits at offset 8, as it does in
        /// the C struct.
        /// </summary>
        public int Id;
        public IntPtr Name;
        /// <summary>
        /// Null on the last description, which ends the walk in VlcManager.GetTracks.
        /// </summary>
        public IntPtr NextTrackDescription;
    }

    /// <summary>The head of libvlc_media_track_t up to its union of track details.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct MediaTrackStructure
    {
        /// <summary>
        /// Six four-byte fields place Details at offset 24 on both 32-bit and 64-bit, matching the
        /// C layout.
        /// </summary>
        public uint Codec;
        public uint OriginalFourcc;
        public int Id;
        /// <summary>
        /// MediaTrackTypes is int-sized, matching the C enum field.
        /// </summary>
        public MediaTrackTypes Type;
        public int Profile;
        public int Level;
        /// <summary>
        /// The first pointer of the union. For a video track it points at libvlc_video_track_t,
        /// whose height and width VlcMedia reads at offsets 0 and 4.
        /// </summary>
        public IntPtr Details;
    }
}
