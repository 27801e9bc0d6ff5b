using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Vlc.DotNet.Core.Interops
{
    /// <summary>Names the libvlc export a delegate type of Signatures stands for.</summary>
    [AttributeUsage(AttributeTargets.Delegate)]
    public sealed class LibVlcFunctionAttribute : Attribute
    {
        public string FunctionName { get; private set; }
        public LibVlcFunctionAttribute(string functionName) { FunctionName = functionName; }
    }

    internal static class IntPtrExtensions
    {
        /// <summary>The null-terminated ANSI string at the pointer, null for IntPtr.Zero.</summary>
        public static string ToStringAnsi(this IntPtr ptr)
        {
            return ptr == IntPtr.Zero ? null : Marshal.PtrToStringAnsi(ptr);
        }

        /// <summary>The null-terminated UTF-8 string at the pointer (libvlc's strings), null for IntPtr.Zero.</summary>
        public static string ToStringUtf8(this IntPtr ptr)
        {
            if (ptr == IntPtr.Zero) return null;
            int len = 0;
            while (Marshal.ReadByte(ptr, len) != 0) len++;
            var bytes = new byte[len];
            Marshal.Copy(ptr, bytes, 0, len);
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>A UTF-8 copy of the string in native memory; free it with Marshal.FreeHGlobal.</summary>
        public static IntPtr ToHGlobalUtf8(this string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            IntPtr ptr = Marshal.AllocHGlobal(bytes.Length + 1);
            Marshal.Copy(bytes, 0, ptr, bytes.Length);
            Marshal.WriteByte(ptr, bytes.Length, 0);
            return ptr;
        }
    }

    /// <summary>
    /// Opens the libvlc library and finds its exports: on Windows the libvlc.dll of the player's folder through
    /// Win32Interops; elsewhere libvlc.so.5 of that folder if it holds one, else the system's (Debian's libvlc5).
    /// </summary>
    internal static class LibVlcLoader
    {
        [DllImport("libdl.so.2")] static extern IntPtr dlopen(string fileName, int flags);
        [DllImport("libdl.so.2")] static extern IntPtr dlsym(IntPtr handle, string name);
        [DllImport("libdl.so.2")] static extern int dlclose(IntPtr handle);
        [DllImport("libdl.so.2")] static extern IntPtr dlerror();

        static bool IsWindows { get { return Environment.OSVersion.Platform == PlatformID.Win32NT; } }

        public static IntPtr Load(DirectoryInfo dir)
        {
            if (IsWindows)
            {
                if (dir != null) Win32Interops.LoadLibrary(Path.Combine(dir.FullName, "libvlccore.dll"));
                return Win32Interops.LoadLibrary(dir == null ? "libvlc.dll" : Path.Combine(dir.FullName, "libvlc.dll"));
            }
            const int RTLD_NOW = 2, RTLD_GLOBAL = 0x100;
            IntPtr handle = IntPtr.Zero;
            if (dir != null && File.Exists(Path.Combine(dir.FullName, "libvlc.so.5")))
                handle = dlopen(Path.Combine(dir.FullName, "libvlc.so.5"), RTLD_NOW | RTLD_GLOBAL);
            if (handle == IntPtr.Zero)
                handle = dlopen("libvlc.so.5", RTLD_NOW | RTLD_GLOBAL);
            if (handle == IntPtr.Zero)
                throw new DllNotFoundException("libvlc: " + dlerror().ToStringAnsi());
            return handle;
        }

        public static IntPtr GetExport(IntPtr handle, string name)
        {
            return IsWindows ? Win32Interops.GetProcAddress(handle, name) : dlsym(handle, name);
        }
    }
}
