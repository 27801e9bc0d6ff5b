/*
 * Loads the libvlc library once per process and turns its exports into typed delegates on demand,
 * caching each one by its delegate type. A VlcManager is one libvlc instance, created from
 * command-line style arguments; players and media built on it call through Get<T>. The manager
 * also converts libvlc's native linked lists of filter modules and track descriptions into managed
 * lists and releases them. VlcMedia reads a media's track array in a similar way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Vlc.DotNet.Core.Interops;
using Vlc.DotNet.Core.Interops.Signatures;

namespace Vlc.DotNet.Core
{
    /// <summary>
    /// One libvlc instance: the library opened from the player's folder (or the system's), its exports bound to the
    /// [LibVlcFunction] delegate types of Interops.Signatures on first use.
    /// </summary>
    public class VlcManager : IDisposable
    {
        /// <summary>
        /// Shared by every manager in the process and never unloaded here. Only the first manager's
        /// libDirectory is used.
        /// </summary>
        static IntPtr s_Library;
        /// <summary>
        /// Keyed by delegate type. Since there is only one library, a delegate bound once serves
        /// every manager.
        /// </summary>
        static readonly Dictionary<Type, Delegate> s_Functions = new Dictionary<Type, Delegate>();

        internal IntPtr Instance { get; private set; }

        internal VlcManager(DirectoryInfo libDirectory, string[] args)
        {
            // The same lock guards the load and the cache, so two managers created at the same
            // time still load the library only once.
            lock (s_Functions)
            {
                if (s_Library == IntPtr.Zero) s_Library = LibVlcLoader.Load(libDirectory);
            }
            Instance = Get<CreateNewInstance>()(args.Length, args);
            // A zero handle means libvlc could not create the instance, so construction fails
            // rather than leaving an unusable manager.
            if (Instance == IntPtr.Zero) throw new InvalidOperationException("libvlc_new failed");
        }

        /// <summary>The delegate of the export that T's [LibVlcFunction] names.</summary>
        internal T Get<T>() where T : class
        {
            lock (s_Functions)
            {
                Delegate d;
                if (!s_Functions.TryGetValue(typeof(T), out d))
                {
                    // Takes the first attribute without checking, so T must carry
                    // [LibVlcFunction]; a type without it fails with IndexOutOfRangeException.
                    var attr = (LibVlcFunctionAttribute)typeof(T).GetCustomAttributes(typeof(LibVlcFunctionAttribute), false)[0];
                    IntPtr address = LibVlcLoader.GetExport(s_Library, attr.FunctionName);
                    // A missing export fails here, on first use, rather than when the library
                    // loads.
                    if (address == IntPtr.Zero) throw new EntryPointNotFoundException(attr.FunctionName);
                    d = Marshal.GetDelegateForFunctionPointer(address, typeof(T));
                    s_Functions[typeof(T)] = d;
                }
                return d as T;
            }
        }

        /// <summary>
        /// Walks the list through NextModule until a null pointer. Modules that
        /// GetFilterModuleDescription turns into null are left out.
        /// </summary>
        internal IEnumerable<FilterModuleDescription> GetFilters(IntPtr list)
        {
            var result = new List<FilterModuleDescription>();
            for (IntPtr p = list; p != IntPtr.Zero; )
            {
                var module = (ModuleDescriptionStructure)Marshal.PtrToStructure(p, typeof(ModuleDescriptionStructure));
                var description = FilterModuleDescription.GetFilterModuleDescription(module);
                if (description != null) result.Add(description);
                p = module.NextModule;
            }
            // The whole list is released once, through its head, after the walk has read every
            // node. An empty list (a zero pointer) yields an empty result and no release call.
            if (list != IntPtr.Zero) Get<ReleaseModuleDescription>()(list);
            return result;
        }

        internal List<TrackDescription> GetTracks(IntPtr list)
        {
            var result = new List<TrackDescription>();
            for (IntPtr p = list; p != IntPtr.Zero; )
            {
                var track = (TrackDescriptionStructure)Marshal.PtrToStructure(p, typeof(TrackDescriptionStructure));
                // The name is converted to a managed string before the list is released, because
                // it points into the list's memory.
                result.Add(new TrackDescription(track.Id, track.Name.ToStringUtf8()));
                p = track.NextTrackDescription;
            }
            if (list != IntPtr.Zero) Get<ReleaseTrackDescription>()(list);
            return result;
        }

        public void Dispose()
        {
            // Releasing only a non-zero handle and then zeroing it makes a second Dispose do
            // nothing.
            if (Instance != IntPtr.Zero) Get<ReleaseInstance>()(Instance);
            Instance = IntPtr.Zero;
        }
    }

    /// <summary>A libvlc_media_player_t handle.</summary>
    public class VlcMediaPlayerInstance
    {
        readonly IntPtr pointer;
        internal VlcMediaPlayerInstance(IntPtr pointer) { this.pointer = pointer; }
        /// <summary>
        /// A null instance converts to IntPtr.Zero, which is what VlcMediaPlayer's Player returns
        /// after Dispose.
        /// </summary>
        public static explicit operator IntPtr(VlcMediaPlayerInstance instance) { return instance == null ? IntPtr.Zero : instance.pointer; }
    }

    /// <summary>A track of the media: its id and name as libvlc describes it.</summary>
    public sealed class TrackDescription
    {
        public int ID { get; private set; }
        public string Name { get; private set; }
        internal TrackDescription(int id, string name) { ID = id; Name = name; }
    }

    /// <summary>What libvlc knows of a video track's picture.</summary>
    public sealed class VideoTrack
    {
        public uint Height { get; internal set; }
        public uint Width { get; internal set; }
    }

    /// <summary>An elementary stream of the media (libvlc_media_track_t).</summary>
    public sealed class MediaTrack
    {
        public MediaTrackTypes Type { get; internal set; }
        public int Id { get; internal set; }
        public VideoTrack Video { get; internal set; }
    }

    /// <summary>A libvlc_media_t set on the player.</summary>
    public sealed class VlcMedia
    {
        readonly VlcManager manager;
        internal IntPtr Pointer { get; private set; }

        internal VlcMedia(VlcManager manager, IntPtr pointer) { this.manager = manager; Pointer = pointer; }

        /// <summary>The streams libvlc has found so far (none before the media is opened).</summary>
        public MediaTrack[] TracksInformations
        {
            get
            {
                IntPtr tracks;
                // The count is 0 until libvlc has parsed the media.
                uint count = manager.Get<GetMediaTracks>()(Pointer, out tracks);
                var result = new MediaTrack[count];
                for (int i = 0; i < count; i++)
                {
                    // The array holds pointers, so entry i sits at i × IntPtr.Size bytes; on
                    // 64-bit the third entry is at 16.
                    IntPtr p = Marshal.ReadIntPtr(tracks, i * IntPtr.Size);
                    var s = (MediaTrackStructure)Marshal.PtrToStructure(p, typeof(MediaTrackStructure));
                    var track = new MediaTrack { Type = s.Type, Id = s.Id };
                    // Height is read at offset 0 and width at 4, following the field order of
                    // libvlc_video_track_t. Other track types get no Video.
                    if (s.Type == MediaTrackTypes.Video && s.Details != IntPtr.Zero)
                        track.Video = new VideoTrack { Height = (uint)Marshal.ReadInt32(s.Details, 0), Width = (uint)Marshal.ReadInt32(s.Details, 4) };
                    result[i] = track;
                }
                // The array is released only when libvlc returned one, which is when count is
                // above zero.
                if (count > 0) manager.Get<ReleaseMediaTracks>()(tracks, count);
                return result;
            }
        }
    }
}
