/*
 * Mirrors the native OPENFILENAME structure so that Win32Helper can hand it by reference to the
 * common open and save file dialogs. The sequential layout needs the fields to stay in this exact
 * order. Before a call, structSize must hold the marshaled size of this class, and file should be
 * preset to maxFile characters of space for the dialog to write the chosen path into.
 */
using System;
using System.Runtime.InteropServices;

namespace PediaSearch
{
    /// <summary>
    /// The Auto charset matches the Auto-charset dialog imports in Win32Helper.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    class OpenFileName
    {
        public int structSize = 0;
        public IntPtr dlgOwner = IntPtr.Zero;
        public IntPtr instance = IntPtr.Zero;
        // 设置过滤
        public String filter = null;
        public String customFilter = null;
        public int maxCustFilter = 0;
        public int filterIndex = 0;
        // 传入默认选中的文件路径
        public String file = null;
        public int maxFile = 0;
        public String fileTitle = null;
        public int maxFileTitle = 0;

        #region 这两个属性是配套使用的，用于设置打开文件的默认路径和标题(*)
        // 默认路径          
        public String initialDir = null;

        // 标题
        public String title = null;
        #endregion

        public int flags = 0;
        public short fileOffset = 0;
        public short fileExtension = 0;
        // 设置默认扩展名(*)
        public String defExt = null;
        public IntPtr custData = IntPtr.Zero;
        public IntPtr hook = IntPtr.Zero;
        public String templateName = null;
        public IntPtr reservedPtr = IntPtr.Zero;
        public int reservedInt = 0;
        public int flagsEx = 0;
    }
}
