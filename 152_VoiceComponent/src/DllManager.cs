using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

namespace VoiceComponent
{
    /// <summary>
    /// Native plug-ins loaded at run time by name (LoadDll(folder, "ProcessPlugin") loads folder/libProcessPlugin.so,
    /// the form a plug-in takes on this platform) and their functions called through delegates of a given type.
    /// </summary>
    public static class DllManager
    {
        private const int RTLD_NOW = 2;

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string file, int mode);

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlsym(IntPtr handle, string name);

        [DllImport("libdl.so.2")]
        private static extern int dlclose(IntPtr handle);

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlerror();

        private static readonly Dictionary<string, IntPtr> Loaded = new Dictionary<string, IntPtr>();

        public static bool LoadDll(string folder, string name)
        {
            lock (Loaded)
            {
                if (Loaded.ContainsKey(name)) return true;
                string file = Path.Combine(folder, "lib" + name + ".so");
                IntPtr handle = dlopen(file, RTLD_NOW);
                if (handle == IntPtr.Zero)
                {
                    Debug.LogError("DllManager: cannot load " + file + ": " + Marshal.PtrToStringAnsi(dlerror()));
                    return false;
                }
                Loaded[name] = handle;
                return true;
            }
        }

        public static void UnLoadDll(string name)
        {
            lock (Loaded)
            {
                IntPtr handle;
                if (!Loaded.TryGetValue(name, out handle)) return;
                Loaded.Remove(name);
                dlclose(handle);
            }
        }

        /// <summary>The function funcName of the loaded plug-in dllName as a delegate of delegateType; null when either is missing.</summary>
        public static Delegate CallDllFunc(string dllName, string funcName, Type delegateType)
        {
            IntPtr handle;
            lock (Loaded)
            {
                if (!Loaded.TryGetValue(dllName, out handle)) return null;
            }
            IntPtr func = dlsym(handle, funcName);
            return func == IntPtr.Zero ? null : Marshal.GetDelegateForFunctionPointer(func, delegateType);
        }
    }
}
