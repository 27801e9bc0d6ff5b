/*
 * Opens the system folder browser with a title and turns the chosen item's id list into a path
 * string. It gives null when the dialog is cancelled or the item has no file-system path.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace EBookWindow
{
    /// <summary>
    /// The host's folder picker: shell32's folder dialog (on Mono the host-call stand-in stubs/HostCalls/HostCalls.c, mapped
    /// by 031_EBookPlugin.dll.config). Null when the user cancels.
    /// </summary>
    public static class SelectFolderDialog
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private class BrowseInfo
        {
            public IntPtr hwndOwner;
            public IntPtr pidlRoot;
            /// <summary>
            /// The display-name buffer is pre-filled with 260 characters so the marshalled string
            /// has room for the name the dialog writes back.
            /// </summary>
            public string pszDisplayName = new string('\0', 260);
            public string lpszTitle;
            public uint ulFlags;
            public IntPtr lpfn;
            public IntPtr lParam;
            public int iImage;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SHBrowseForFolder([In, Out] BrowseInfo info);

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern bool SHGetPathFromIDList(IntPtr pidl, StringBuilder path);

        public static string Open(string title)
        {
            // Only the title is set. A zero owner and a zero root leave the dialog without a
            // parent window and starting at the desktop.
            IntPtr pidl = SHBrowseForFolder(new BrowseInfo { lpszTitle = title });
            var path = new StringBuilder(260);
            if (pidl == IntPtr.Zero || !SHGetPathFromIDList(pidl, path)) return null;
            return path.ToString();
        }
    }
}
