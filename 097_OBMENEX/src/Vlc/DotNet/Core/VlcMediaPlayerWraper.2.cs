/*
 * Declares the managed side of a libvlc binding: Cdecl delegate types that match libvlc's video
 * and event callbacks and its exported C functions, kernel32 and user32 imports for loading a
 * native library and resolving its symbols, and small interfaces and structs for tracks, chapters,
 * subtitles, renderers and audio outputs. Each delegate in the Signatures namespace carries a
 * LibVlcFunction attribute naming the libvlc export whose signature it mirrors, and native handles
 * travel as IntPtr.
 */
using System;
using System.Collections.Generic;
using Vlc.DotNet.Core.Interops;
using Vlc.DotNet.Core.Interops.Signatures;
using UnityEngine;
using System.Runtime.InteropServices;

namespace Vlc.DotNet.Core
{
    /// <summary>
    /// Mirrors libvlc's video lock callback: it gets the opaque pointer registered with the
    /// callbacks, must fill plane with buffer pointers, and returns a picture value that libvlc
    /// later passes to unlock and display.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    unsafe internal delegate void* LockEventHandler(void* opaque, void** plane);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    unsafe internal delegate void UnlockEventHandler(void* opaque, void* picture, void** plane);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    unsafe internal delegate void DisplayEventHandler(void* opaque, void* picture);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    unsafe internal delegate void TextureCreateEventHandler(void* textureHandle);

    /// <summary>
    /// Pixel format names in libvlc's chroma spelling: RV15 to RV32 are packed RGB, and YV12, I420,
    /// J420 and NV12 are planar YUV, while YUY2 and UYVY are packed YUV.
    /// </summary>
    public enum ChromaType
    {
        RV15, RV16, RV24, RV32, RGBA, YV12, I420, NV12, YUY2, UYVY, J420, J422
    };

    /// <summary>
    /// Current is settable, so a caller can switch the active item by assigning one of the values
    /// enumerated by All.
    /// </summary>
    public interface IEnumerableManagement<T>
    {
        int Count { get; }
        T Current { get; set; }
        IEnumerable<T> All { get; }
    }

    public interface IChapterManagement
    {
        int Count { get; }
        void Previous();
        void Next();
        int Current { get; set; }
    }

    public interface ISubTitlesManagement : IEnumerableManagement<TrackDescription>
    {
        long Delay { get; set; }
    }



    public interface IRenderer : IDisposable
    {
        void SetExceptionHandler(Action<Exception> handler);
        int ActualFrameRate { get; }
    }

    public delegate void NewFrameEventHandler(int width, int height, int size, byte[] buffer);

    public delegate void NewFrameEventHandler2(System.Drawing.Bitmap frame);
    public delegate void OnFrameChanged(int width, int height, int size, byte[] buffer);

    public interface IMemoryRenderer : IRenderer, IDisposable
    {
        void SetCallback(NewFrameEventHandler callback);
        System.Drawing.Bitmap CurrentFrame { get; }
        void SetFormat(BitmapFormat format);
    }

}


namespace Vlc.DotNet.Core.Interops
{
    internal static class Win32Interops
    {
        /// <summary>
        /// GetProcAddress exists only in an ANSI form, hence CharSet.Ansi with ExactSpelling, so no
        /// A or W suffix is searched. With SetLastError, Marshal.GetLastWin32Error reports why a
        /// load or lookup failed.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool FreeLibrary(IntPtr hModule);

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("kernel32", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CloseHandle(IntPtr handle);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);
    }

}

namespace Vlc.DotNet.Core.Interops.Signatures
{
    /// <summary>
    /// Receives a pointer to libvlc's event structure. The delegate instance passed to AttachEvent
    /// must stay referenced from managed code until it is detached, or the collector may free it
    /// while libvlc still calls it.
    /// </summary>
    [LibVlcFunction("libvlc_callback_t")]
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void EventCallback(IntPtr args);

    public struct AudioOutputDescriptionStructure
    {
        public String Name;
        public String Description;
        public IntPtr NextAudioOutputDescription;
    }

    public enum AudioOutputChannels : int
    {
        /// <summary>
        /// Values follow libvlc's audio output channel codes, and -1 reports a failed query.
        /// </summary>
        Error = -1,
        Stereo = 1,
        RStereo = 2,
        Left = 3,
        Right = 4,
        Dolbys = 5,
    }

    public struct AudioStructure
    {
        public uint Channels;

        public uint Rate;
    }

    /// <summary>
    /// The option goes in as an IntPtr rather than a string, so the caller marshals the text and
    /// frees it.
    /// </summary>
    [LibVlcFunction("libvlc_media_add_option")]
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void AddOptionToMedia(IntPtr mediaInstance, IntPtr mrl);


    [LibVlcFunction("libvlc_media_add_option_flag")]
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void AddOptionFlagToMedia(IntPtr mediaInstance, IntPtr mrl, uint flag);

    [LibVlcFunction("libvlc_media_player_new_from_media")]
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate IntPtr CreateMediaPlayerFromMedia(IntPtr mediaInstance);

    [LibVlcFunction("libvlc_media_player_new")]
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate IntPtr CreateMediaPlayer(IntPtr instance);


    [LibVlcFunction("libvlc_event_attach")]
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int AttachEvent(IntPtr eventManagerInstance, EventTypes eventType, EventCallback callback, IntPtr userData);

    [LibVlcFunction("libvlc_event_detach")]
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int DetachEvent(IntPtr eventManagerInstance, EventTypes eventType, EventCallback callback, IntPtr userData);

    [LibVlcFunction("libvlc_media_player_will_play")]
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int CouldPlay(IntPtr mediaPlayerInstance);

    /// <summary>
    /// argc must equal the number of argv entries, and the array is marshaled as native char
    /// pointers for the call. IntPtr.Zero means no instance was created.
    /// </summary>
    [LibVlcFunction("libvlc_new")]
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal unsafe delegate IntPtr CreateNewInstance(int argc, String[] argv);

    [LibVlcFunction("libvlc_media_duplicate")]
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate IntPtr CloneMedia(IntPtr mediaInstance);

    /// <summary>
    /// The path variant opens a local file system path, while the location variant takes a
    /// URL-style MRL; both take the text as a pointer marshaled in advance.
    /// </summary>
    [LibVlcFunction("libvlc_media_new_path")]
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate IntPtr CreateNewMediaFromPath(IntPtr instance, IntPtr mrl);

    [LibVlcFunction("libvlc_media_new_location")]
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate IntPtr CreateNewMediaFromLocation(IntPtr instance, IntPtr mrl);

    [LibVlcFunction("libvlc_clearerr")]
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void ClearLastErrorMessage();
}
