/*
 * Shows the Windows open-file dialog through a P/Invoke call to comdlg32's GetOpenFileName and
 * returns the chosen path. FileSelectionUtils is a lazily created singleton. ChooseFile builds an
 * OpenFileName with OpenFileInit (buffers, filter, start folder and flags), passes it to the
 * native call, and reads the selected path back from the same object. GetImageFilter and
 * GetAllilter supply filter strings in the null-separated form the dialog expects.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace EBookToolPlugin
{
    public class CommonOpenFileDlg
    {
        [DllImport("Comdlg32.dll", CharSet = CharSet.Auto, SetLastError = true, ThrowOnUnmappableChar = true)]
        public static extern bool GetOpenFileName([In, Out] OpenFileName ofn);

        public static bool GetOpenFileName1([In, Out] OpenFileName ofn)
        {
            return GetOpenFileName(ofn);
        }

    }

    /// <summary>
    /// Sequential layout makes these fields marshal in declaration order, matching the Win32
    /// OPENFILENAME structure, so they must not be reordered, removed or retyped.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public class OpenFileName
    {
        public int structSize = 0;
        public IntPtr dlgOwner = IntPtr.Zero;
        public IntPtr instance = IntPtr.Zero;
        public string filter = null;
        public string customFilter = null;
        public int maxCustFilter = 0;
        public int filterIndex = 0;
        public string file = null;
        public int maxFile = 0;
        public string fileTitle = null;
        public int maxFileTitle = 0;
        public string initialDir = null;
        public string title = null;
        public int flags = 0;
        public short fileOffset = 0;
        public short fileExtension = 0;
        public string defExt = null;
        public IntPtr custData = IntPtr.Zero;
        public IntPtr hook = IntPtr.Zero;
        public string templateName = null;

        public IntPtr reservedPtr = IntPtr.Zero;

        public int reservedInt = 0;

        public int flagsEx = 0;
    }


    public class FileSelectionUtils
    {
        private static FileSelectionUtils _instance;
        private string _curOpenDir;

        private FileSelectionUtils()
        {

        }

        /// <summary>
        /// Created on first use and reused afterwards.
        /// </summary>
        public static FileSelectionUtils GetInstance()
        {
            if (_instance == null)
            {
                _instance = new FileSelectionUtils();
            }
            return _instance;
        }

        /// <summary>
        /// Returns an empty string when the user cancels, the call fails or any exception is
        /// thrown, so callers only need to check for empty.
        /// </summary>
        public string ChooseFile(string filter)
        {
            try
            {
                OpenFileName ofn = OpenFileInit(filter);
                if (CommonOpenFileDlg.GetOpenFileName(ofn))
                {
                    if (!string.IsNullOrEmpty(ofn.file))
                    {
                        SaveOpenFileDir(ofn.file, ofn.fileTitle);
                        return ofn.file;
                    }
                }
            }
            catch (Exception)
            {
            }

            return string.Empty;
        }

        private string SaveOpenFileDir(string filePath, string fileName)
        {
            return filePath.Replace('\\', '/').Substring(0, filePath.Length - fileName.Length).Replace('/', '\\');
        }
        private OpenFileName OpenFileInit(string filter)
        {
            OpenFileName ofn = new OpenFileName();
            // The native call checks this size against the structure it expects.
            ofn.structSize = Marshal.SizeOf(ofn);
            ofn.filter = filter;
            // A 2048-character buffer of nulls that the dialog writes the chosen path into.
            // maxFile tells it the capacity.
            ofn.file = new string(new char[2048]);
            ofn.maxFile = ofn.file.Length;
            ofn.fileTitle = new string(new char[512]);
            ofn.maxFileTitle = ofn.fileTitle.Length;
            if (_curOpenDir == null)
            {
                // Defaults to the desktop on first use. Missing folders are created so the dialog
                // has a valid start directory.
                _curOpenDir = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }
            string workDir = (_curOpenDir);
            if (!Directory.Exists(workDir))
            {
                Directory.CreateDirectory(workDir);
            }
            ofn.initialDir = workDir;
            ofn.title = "";
            //注意 一下项目不一定要全选 但是0x00000008项不要缺少
            ofn.defExt = "WAV";
            ofn.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000008;//OFN_EXPLORER|OFN_FILEMUSTEXIST|OFN_PATHMUSTEXIST|OFN_NOCHANGEDIR
            return ofn;
        }

        public string GetAllilter()
        {
            return GenerateAllFileFilter();
        }

        public string GetImageFilter()
        {
            return GenerateImageFileFilter();
        }

        private string GenerateImageFileFilter()
        {
            // Description, then pattern, each ending with \0. The marshaller's terminating null
            // after the last \0 forms the double null that ends the list.
            return string.Format("{0} (*.jpg,*.png)\0*.jpg;*.png\0", "图像文件");
        }

        private string GenerateAllFileFilter()
        {
            // A single description followed by its pattern.
            return string.Format("{0} (*.*,*.*)\0*.*\0", "配置文件");
        }

    }


}
