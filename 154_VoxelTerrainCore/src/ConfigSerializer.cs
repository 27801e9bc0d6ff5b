/*
 * Builds ConfigFileData for a voxel map from one of two sources. JSON sources (a string or a file)
 * are handed to ConfigFileData.Load, and the result is null when Load reports failure. A binary
 * stream is checked against three leading strings (a fixed marker, a version and a keyword) before
 * ConfigFileData.ParseConfigFileData reads the rest. The static extension and entry-name fields
 * are exposed for other code that names config and map files.
 */
using System;
using System.IO;
using UnityEngine;
using System.Text;
using LitJson;
using VoxelTerrainCore.Utils;

namespace VoxelTerrainCore
{
    class ConfigSerializer
    {
        static readonly string m_strConfigFileKeyword = "VoxelMapConfig";
        static readonly string m_strCurConfigFileVersion = "1.0";

        public static readonly string m_strConfigFileExtension = ".assetbundle.config";
        public static readonly string m_strConfigFileEntryName = "VoxelMapConfig";

        public static readonly string m_strMapFileExtension = ".NewVoxelTerra";

        internal static ConfigFileData UnSerializeConfig(JsonData json, string strRootPath)
        {
            ConfigFileData configFileData = new ConfigFileData();
            // Load returning false is turned into a null result, so callers must test for null.
            if (configFileData.Load(json, strRootPath))
            {
                return configFileData;
            }

            return null;
        }

        /// <summary>
        /// The binary layout is a marker string, a version string, the keyword, and then the
        /// payload, read in that order from the start of the stream's contents.
        /// </summary>
        ConfigFileData UnSerializeConfig(MemoryStream ms)
        {
            ms.Position = 0;
            ByteArrayReader byteArrayBuilder = new ByteArrayReader(ms.ToArray());

            string strVer = byteArrayBuilder.GetString();
            if (strVer != "ConfigFileVersion")
            {
                Debug.LogError("Parse ConfigFileVersion Error!");
                return null;
            }

            string strFileVer = byteArrayBuilder.GetString();

            string keyword = byteArrayBuilder.GetString();
            if (keyword != m_strConfigFileKeyword)
            {
                Debug.LogError("ConfigFileKeyword Error!");
                return null;
            }

            // Versions match when they differ by no more than 0.01. For example, a file version of
            // "1.0" passes and "1.1" fails. A version string that is not numeric makes
            // Convert.ToSingle throw rather than return null.
            float version1 = Convert.ToSingle(strFileVer);
            float version2 = Convert.ToSingle(m_strCurConfigFileVersion);
            if (Mathf.Abs(version1 - version2) > 0.01f)
            {
                Debug.LogError("ConfigFileVersion Error!");
                return null;
            }

            return ConfigFileData.ParseConfigFileData(byteArrayBuilder);
        }

        public ConfigFileData UnSerializeConfig(string jsonString)
        {
            // A JSON string has no file location, so the root path passed on is empty.
            return UnSerializeConfig(JsonMapper.ToObject(jsonString), "");
        }

        public ConfigFileData UnSerializeConfig(string strFilePath, string strRootPath)
        {
            // JsonUtils reads and parses the file, and the parsed data takes the same route as the
            // string overload.
            return UnSerializeConfig(JsonUtils.ReadFromFile(strFilePath), strRootPath);
        }
    }
}
