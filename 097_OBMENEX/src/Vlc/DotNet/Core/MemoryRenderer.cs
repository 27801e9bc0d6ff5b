/*
 * Has libvlc decode video into one block of unmanaged memory instead of a window, and hands each
 * finished picture to a NewFrameEventHandler. The constructor installs the lock, unlock and
 * display callbacks on the player. SetFormat then fixes the picture size and chroma and allocates
 * the block, so it must run before frames arrive. For each picture, libvlc asks OnLock where to
 * write, writes the picture, then calls OnDisplay, which counts the frame and calls the callback.
 */
using System;
using System.Runtime.InteropServices;
using Vlc.DotNet.Core.Interops;
using Vlc.DotNet.Core.Interops.Signatures;

namespace Vlc.DotNet.Core
{
    /// <summary>The picture format a renderer asks libvlc for: size, chroma and bytes a row.</summary>
    public sealed class BitmapFormat
    {
        public int Width { get; private set; }
        public int Height { get; private set; }
        public ChromaType ChromaType { get; private set; }
        public int BytesPerPixel { get; private set; }
        /// <summary>
        /// Rows are unpadded: 1920 RV32 pixels give a pitch of 7680 bytes, and 1080 such rows give
        /// an ImageSize of 8,294,400.
        /// </summary>
        public int Pitch { get { return Width * BytesPerPixel; } }
        public int ImageSize { get { return Pitch * Height; } }

        public BitmapFormat(int width, int height, ChromaType chroma)
        {
            Width = width;
            Height = height;
            ChromaType = chroma;
            switch (chroma)
            {
                case ChromaType.RV15: case ChromaType.RV16: case ChromaType.YUY2: case ChromaType.UYVY: BytesPerPixel = 2; break;
                case ChromaType.RV24: BytesPerPixel = 3; break;
                case ChromaType.RV32: case ChromaType.RGBA: BytesPerPixel = 4; break;
                // Any other chroma is counted as one byte per pixel.
                default: BytesPerPixel = 1; break;
            }
        }
    }

    /// <summary>
    /// Has libvlc decode a player's pictures into memory (libvlc_video_set_callbacks / set_format): one native
    /// buffer of the format's size, OrginBytes, that each picture is written into; after each picture the callback
    /// gets its size (and, unless the frames stay in native memory, a managed copy).
    /// </summary>
    public sealed class MemoryRenderer : IDisposable
    {
        readonly VlcManager manager;
        readonly IntPtr player;
        readonly bool keepNative;
        /// <summary>
        /// These fields keep the delegates reachable for as long as the renderer lives. libvlc
        /// holds only the raw function pointers, which stop being valid once a delegate is
        /// collected.
        /// </summary>
        readonly LockEventHandler lockHandler;
        readonly UnlockEventHandler unlockHandler;
        readonly DisplayEventHandler displayHandler;
        BitmapFormat format;
        NewFrameEventHandler callback;
        IntPtr buffer;
        int frames;

        public MemoryRenderer(VlcManager manager, IntPtr mediaPlayerInstance, int width, int height, bool outOrginData)
        {
            this.manager = manager;
            player = mediaPlayerInstance;
            keepNative = outOrginData;
            unsafe
            {
                lockHandler = OnLock;
                unlockHandler = OnUnlock;
                displayHandler = OnDisplay;
            }
            // The opaque pointer is zero because the callbacks reach their state through this
            // instance instead.
            manager.Get<SetVideoCallbacks>()(player, Marshal.GetFunctionPointerForDelegate(lockHandler),
                Marshal.GetFunctionPointerForDelegate(unlockHandler), Marshal.GetFunctionPointerForDelegate(displayHandler), IntPtr.Zero);
        }

        /// <summary>The native buffer the last picture was decoded into.</summary>
        public IntPtr OrginBytes { get { return buffer; } }

        /// <summary>The pictures decoded so far.</summary>
        public int ActualFrameRate { get { return frames; } }

        public void SetFormat(BitmapFormat format)
        {
            this.format = format;
            // A new format frees the old block and allocates a fresh one of the new ImageSize
            // rather than resizing.
            if (buffer != IntPtr.Zero) Marshal.FreeHGlobal(buffer);
            buffer = Marshal.AllocHGlobal(format.ImageSize);
            // The enum member's name is sent as the chroma string, so RV32 is sent as "RV32". The
            // unmanaged copy is freed right after the call.
            IntPtr chroma = format.ChromaType.ToString().ToHGlobalUtf8();
            manager.Get<SetVideoFormat>()(player, chroma, (uint)format.Width, (uint)format.Height, (uint)format.Pitch);
            Marshal.FreeHGlobal(chroma);
        }

        public void SetCallback(NewFrameEventHandler callback)
        {
            this.callback = callback;
        }

        /// <summary>
        /// Every picture is written into the same buffer, as a single plane. The null return is the
        /// picture identifier that libvlc later passes to unlock and display.
        /// </summary>
        unsafe void* OnLock(void* opaque, void** plane)
        {
            *plane = (void*)buffer;
            return null;
        }

        unsafe void OnUnlock(void* opaque, void* picture, void** plane)
        {
        }

        unsafe void OnDisplay(void* opaque, void* picture)
        {
            // Counted even when no callback is set.
            frames++;
            var handler = callback;
            if (handler == null) return;
            byte[] copy = null;
            // With keepNative set, the callback gets null instead of bytes and reads OrginBytes
            // itself. Otherwise a fresh array of ImageSize bytes is copied for every frame.
            if (!keepNative)
            {
                copy = new byte[format.ImageSize];
                Marshal.Copy(buffer, copy, 0, copy.Length);
            }
            handler(format.Width, format.Height, format.ImageSize, copy);
        }

        public void Dispose()
        {
            // With the callback cleared, OnDisplay returns right after counting.
            callback = null;
            if (buffer != IntPtr.Zero) Marshal.FreeHGlobal(buffer);
            buffer = IntPtr.Zero;
        }
    }
}
