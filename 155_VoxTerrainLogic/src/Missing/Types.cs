/*
 * Supporting types for the terrain logic. Each empty static class gives its namespace a member, so
 * using directives that name those namespaces compile. The file also holds a lazily made plain
 * singleton, the snapshot of the distant view kept for undo and redo, an empty marker type, and a
 * class laid out field by field like the Win32 OPENFILENAME structure for the open and save
 * dialogs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VoxelTerrainCore;

namespace TerrainCommon { internal static class TerrainCommonNs { } }
namespace TerrainCommon.Data { internal static class TerrainCommonDataNs { } }
namespace Ins { internal static class InsNs { } }

namespace VoxTerrainLogic
{
    /// <summary>A plain (non-MonoBehaviour) singleton, made on first use.</summary>
    public class Singleton<T> where T : class, new()
    {
        private static T _instance;
        /// <summary>
        /// The first read of Instance creates the object with new T(); every later read returns
        /// that same object.
        /// </summary>
        public static T Instance { get { return _instance ?? (_instance = new T()); } }
    }

    /// <summary>The distant view's state before or after an edit, for undo and redo.</summary>
    public class VRViewData_UnRedo
    {
        public bool isYj;
        public string CurGuid;
        public TemplateInfo CurTemplateInfo;
        public Vector3 Position;
        public float nRotate_y;

        public VRViewData_UnRedo() { }

        public VRViewData_UnRedo(VRViewData_UnRedo other)
        {
            // Copying from null leaves every field at its default.
            if (other == null) return;
            isYj = other.isYj;
            CurGuid = other.CurGuid;
            CurTemplateInfo = other.CurTemplateInfo;
            Position = other.Position;
            nRotate_y = other.nRotate_y;
        }
    }

    /// <summary>The marker shown where an area water was made.</summary>
    public class AreaWaterSign { }
}

/// <summary>The Win32 open/save dialog's parameters (OPENFILENAME).</summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class OpenFileName
{
    /// <summary>
    /// Because the layout is sequential, these fields must stay in the order and types of
    /// OPENFILENAME. Win32 expects structSize to hold the structure's size in bytes.
    /// </summary>
    public int structSize;
    public IntPtr dlgOwner;
    public IntPtr instance;
    public string filter;
    public string customFilter;
    public int maxCustFilter;
    public int filterIndex;
    public string file;
    public int maxFile;
    public string fileTitle;
    public int maxFileTitle;
    public string initialDir;
    public string title;
    public int flags;
    public short fileOffset;
    public short fileExtension;
    public string defExt;
    public IntPtr custData;
    public IntPtr hook;
    public string templateName;
    public IntPtr reservedPtr;
    public int reservedInt;
    public int flagsEx;
}
