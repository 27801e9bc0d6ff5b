using System;

namespace EBookWindow
{
    /// <summary>
    /// The host's folder picker (a Windows dialog): a plain stand-in that answers with the folder the run
    /// gives in FOLDER_DIALOG_PATH, as stubs/Comdlg32's folder dialog does; unset means cancelled (null).
    /// </summary>
    public static class SelectFolderDialog
    {
        public static string Open(string title)
        {
            string path = Environment.GetEnvironmentVariable("FOLDER_DIALOG_PATH");
            return string.IsNullOrEmpty(path) ? null : path;
        }
    }
}
