/*
 * Wraps the Win32 common dialogs. The open and save file dialogs are passed straight through to
 * the native calls. GetFolderPath shows the shell folder browser, converts the item ID list it
 * returns into a path string, and returns that path.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Marshaled sequentially into the native folder-browse call, so the fields must keep this order
/// and these types; the zero pointers leave owner, root and callback unset.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
public class OpenDialogDir
{
    public IntPtr hwndOwner = IntPtr.Zero;
    public IntPtr pidRoot = IntPtr.Zero;
    public string pszDisplayName;
    public string lpszTitle;
    public uint ulFlags;
    public IntPtr lpfn = IntPtr.Zero;
    public IntPtr lParam = IntPtr.Zero;
    public int iImage;

    public OpenDialogDir()
    {
    }
}

public class CommonOpenFileDlg
{
    [DllImport("Comdlg32.dll", EntryPoint = "GetOpenFileName", CharSet = CharSet.Auto, SetLastError = true, ThrowOnUnmappableChar = true)]
    public static extern bool GetOpenFileName([In, Out] OpenFileName ofn);

    [DllImport("Comdlg32.dll", EntryPoint = "GetSaveFileName", CharSet = CharSet.Auto, SetLastError = true, ThrowOnUnmappableChar = true)]
    public static extern bool GetSaveFileName([In, Out] OpenFileName ofn);

    [DllImport("shell32.dll", EntryPoint = "SHBrowseForFolder", CharSet = CharSet.Auto, SetLastError = true, ThrowOnUnmappableChar = true)]
    private static extern IntPtr SHBrowseForFolder([In, Out] OpenDialogDir ofn);

    [DllImport("shell32.dll", EntryPoint = "SHGetPathFromIDList", CharSet = CharSet.Auto, SetLastError = true, ThrowOnUnmappableChar = true)]
    private static extern bool SHGetPathFromIDList([In] IntPtr pid1, [In, Out] char[] fileName);

    public static bool GetOpenFileName1([In, Out] OpenFileName ofn)
    {
        return GetOpenFileName(ofn);
    }

    public static bool GetSaveFileName1([In, Out] OpenFileName ofn)
    {
        return GetSaveFileName(ofn);
    }

    public static string GetFolderPath()
    {
        OpenDialogDir dialog = new OpenDialogDir();
        // Gives the native call a 2000-character buffer to write the display name into.
        dialog.pszDisplayName = new string(new char[2000]);
        dialog.lpszTitle = "打开文件夹";
        IntPtr pidl = SHBrowseForFolder(dialog);

        char[] buffer = new char[2000];
        for (int i = 0; i < 2000; i++)
        {
            buffer[i] = '\0';
        }
        // If the call writes nothing, the buffer stays all '\0', IndexOf finds 0 below, and the
        // method returns an empty string.
        SHGetPathFromIDList(pidl, buffer);

        string path = new string(buffer);
        // Cuts the fixed-size buffer at the first terminator, so 'C:\Maps' followed by zeros
        // becomes 'C:\Maps'.
        path = path.Substring(0, path.IndexOf('\0'));
        return path;
    }

    public CommonOpenFileDlg()
    {
    }
}
