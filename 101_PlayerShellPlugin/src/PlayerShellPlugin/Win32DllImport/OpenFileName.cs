/*
 * Managed mirror of the Win32 OPENFILENAME structure that GetOpenFileName receives. Sequential
 * layout keeps the fields in native order, and CharSet.Auto marshals the strings as Unicode on
 * current Windows. The caller sets structSize to the marshalled size and gives file a buffer of
 * maxFile characters.
 */
using System;
using System.Runtime.InteropServices;

namespace PlayerShellPlugin.Win32DllImport
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public class OpenFileName
    {
        public int structSize = 0;
        public IntPtr dlgOwner = IntPtr.Zero;
        public IntPtr instance = IntPtr.Zero;
        public String filter = null;
        public String customFilter = null;
        public int maxCustFilter = 0;
        public int filterIndex = 0;
        public String file = null;
        public int maxFile = 0;
        public String fileTitle = null;
        public int maxFileTitle = 0;
        public String initialDir = null;
        public String title = null;
        public int flags = 0;
        public short fileOffset = 0;
        public short fileExtension = 0;
        public String defExt = null;
        public IntPtr custData = IntPtr.Zero;
        public IntPtr hook = IntPtr.Zero;
        public String templateName = null;
        public IntPtr reservedPtr = IntPtr.Zero;
        public int reservedInt = 0;
        public int flagsEx = 0;
    }
}
