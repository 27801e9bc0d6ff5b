using System;
using LitJson;
using UnityEngine;

namespace SRInputDeviceLib
{
	// storage type
	public enum StorageType
	{
		Json,
		SQLite
	}
	public enum FileFormat
	{
		CSV = 1,
		Json = 0,
		JSON = Json, // the config attributes name the format JSON, the loader checks Json
		SQLite = 2
	}
#if UNITY_EDITOR
	public enum VersionMode
	{
        //避免出现重复选择版本
        Collection,
		DebugVersion,
		Standard,
	}

#endif
    [AttributeUsage(AttributeTargets.Class , AllowMultiple = true, Inherited = false)]
    public class DataTableAttribute : Attribute
    {
        public string FilePath;
        public FileFormat FileFormat;
        public object Key;
        public DataTableAttribute(string filePath, FileFormat fileFormat)
        {
            this.FilePath = filePath;
            this.FileFormat = fileFormat;
        }
    }
}
