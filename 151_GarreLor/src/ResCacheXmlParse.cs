/*
 * Saves and restores a list of resource cache records as a file named ResCacheData.xml in a given
 * folder. WriteResCacheToXML turns each ResCacheData into a Data element whose children are named
 * by the XMLKey constants. ReadResCacheFromXML reads them back in the same field order and
 * converts the date and the two flags from text. Neither method throws: each returns an error
 * message on failure and an empty string on success.
 */
using UnityEngine;
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

namespace GarreLor
{
    /// <summary>
    /// One record per cached resource; every field except the date and the two flags is stored as
    /// plain text.
    /// </summary>
    internal class ResCacheData
    {
		public string m_TaskID { get; set; }
		public string m_ResID { get; set; }
		public string m_LodValue { get; set; }
		public string m_Category { get; set; }
		public string m_Platform { get; set; }
		public string m_FilePath { get; set; }
		public string m_Version { get; set; }
		public DateTime m_CreateTime { get; set; }
		public string m_MD5 { get; set; }
		public bool m_IsLogo { get; set; }
        public bool m_IsLocal { get; set; }
    }

    /// <summary>
    /// Writing and reading both use these element names, so renaming one means files written with
    /// the old name no longer match it.
    /// </summary>
    internal class XMLKey
    {
        public const string ResCacheDatas = "ResCacheDatas";
        public const string Data = "Data";
        public const string TaskID = "TaskID";
        public const string ResID = "ResID";
        public const string LodValue = "LodValue";
        public const string Category = "Category";
        public const string Platform = "Platform";
        public const string FilePath = "FilePath";
        public const string Version = "Version";
        public const string CreateTime = "CreateTime";
        public const string MD5Code = "MD5";
        public const string IsLogo = "IsLogo";
        public const string IsLocal = "IsLocal";
    };

    /// <summary>
    /// 资源缓存类
    /// 目前不太方便把资源缓存信息写在数据表里，因此先写在xml中
    /// </summary>
    internal class ResCacheXmlParse
    {
        private const string XMLFile = "ResCacheData.xml";
       
        public ResCacheXmlParse() {
        }

        /// <summary>
        /// Builds the whole document in memory and saves it in one step, replacing any existing
        /// file. A null list or an unwritable folder is caught, and its message is returned. The
        /// date is written in the invariant culture with three fractional-second digits, the format
        /// GetDateTimeValue parses back.
        /// </summary>
        public string WriteResCacheToXML(string destPath, List<ResCacheData> listResCache)
        {
            string strError = "";
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlElement xmlNode = xmlDoc.CreateElement(XMLKey.ResCacheDatas);
                ResCacheData data;
                XmlElement xmlData;
                for (int i = 0; i < listResCache.Count; i++)
                {
                    data = listResCache[i];
                    xmlData = xmlDoc.CreateElement(XMLKey.Data);
					SetDataNode(xmlDoc, xmlData, XMLKey.TaskID, data.m_TaskID);
					SetDataNode(xmlDoc, xmlData, XMLKey.ResID, data.m_ResID);
					SetDataNode(xmlDoc, xmlData, XMLKey.LodValue, data.m_LodValue);
					SetDataNode(xmlDoc, xmlData, XMLKey.Category, data.m_Category);
					SetDataNode(xmlDoc, xmlData, XMLKey.Platform, data.m_Platform);
					SetDataNode(xmlDoc, xmlData, XMLKey.FilePath, data.m_FilePath);
					SetDataNode(xmlDoc, xmlData, XMLKey.Version, data.m_Version);
                    SetDataNode(xmlDoc, xmlData, XMLKey.CreateTime, data.m_CreateTime.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture));
                    SetDataNode(xmlDoc, xmlData, XMLKey.MD5Code, data.m_MD5);
                    SetDataNode(xmlDoc, xmlData, XMLKey.IsLogo, data.m_IsLogo.ToString());
                    SetDataNode(xmlDoc, xmlData, XMLKey.IsLocal, data.m_IsLocal.ToString());
                    xmlNode.AppendChild(xmlData);
                }
                xmlDoc.AppendChild(xmlNode);
                string filePath = GetXmlFilePath(destPath);
                xmlDoc.Save(filePath);
            }
            catch (Exception ex)
            {
                strError = ex.Message;
            }
            return strError;
        }

        /// <summary>
        /// The output list is always created, even when the file is missing or reading fails. After
        /// an exception it holds the records read before the failure.
        /// </summary>
        public string ReadResCacheFromXML(string srcPath, out List<ResCacheData> listResCache)
        {
            string strError = "";
            listResCache = new List<ResCacheData>();
            string filePath = GetXmlFilePath(srcPath);
            if (!File.Exists(filePath))
            {
                return "资源缓存信息文件不存在";
            }
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external DTDs or entities named in the file are not fetched
                // while loading.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(filePath);
                // If the root element is missing, xmlNode is null and the loop below throws; the
                // catch turns that into an error message.
                XmlElement xmlNode = (XmlElement)xmlDoc.SelectSingleNode(XMLKey.ResCacheDatas);
                ResCacheData cacheData;
                // Each child node is cast to XmlElement, so a comment or text node under the root
                // ends the read with an error.
                foreach (XmlElement xmlData in xmlNode.ChildNodes)
                {
                    cacheData = new ResCacheData();
                    cacheData.m_TaskID = GetCacheNode(xmlData, XMLKey.TaskID);
                    cacheData.m_ResID = GetCacheNode(xmlData, XMLKey.ResID);
                    cacheData.m_LodValue = GetCacheNode(xmlData, XMLKey.LodValue);
                    cacheData.m_Category = GetCacheNode(xmlData, XMLKey.Category);
                    cacheData.m_Platform = GetCacheNode(xmlData, XMLKey.Platform);
                    cacheData.m_FilePath = GetCacheNode(xmlData, XMLKey.FilePath);
                    cacheData.m_Version = GetCacheNode(xmlData, XMLKey.Version);
                    cacheData.m_CreateTime = GetDateTimeValue(GetCacheNode(xmlData, XMLKey.CreateTime));
                    cacheData.m_MD5 = GetCacheNode(xmlData, XMLKey.MD5Code);
                    cacheData.m_IsLogo = GetBoolValue(GetCacheNode(xmlData, XMLKey.IsLogo));
                    cacheData.m_IsLocal = GetBoolValue(GetCacheNode(xmlData, XMLKey.IsLocal));
                    listResCache.Add(cacheData);
                }
            }
            catch (Exception ex)
            {
                strError = ex.Message;
            }
            return strError;
        }

        /// <summary>
        /// Plain concatenation, so destPath must end with a separator: 'cache/' gives
        /// 'cache/ResCacheData.xml', while 'cache' gives 'cacheResCacheData.xml'.
        /// </summary>
        public string GetXmlFilePath(string destPath)
        {
            return destPath + XMLFile;
        }


        private void SetDataNode(XmlDocument xmlDoc, XmlElement xmlNode, string key, string value)
        {
            XmlElement childNode = xmlDoc.CreateElement(key);
            childNode.InnerText = value;
            xmlNode.AppendChild(childNode);
        }

        /// <summary>
        /// A missing child element reads as an empty string rather than null.
        /// </summary>
        private string GetCacheNode(XmlElement xmlNode, string key)
        {
            string result = "";
            XmlNode childNode = xmlNode.SelectSingleNode(key);
            if (childNode != null)
            {
                return childNode.InnerText;
            }
            return result;
        }

        /// <summary>
        /// Only the exact text False, as bool.ToString writes it, gives false. Anything else gives
        /// true, including the empty string from a missing element.
        /// </summary>
        private bool GetBoolValue(string strBOOL)
        {
            if (strBOOL == "False")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Parses with a format provider whose short date pattern matches the written format. An
        /// empty or unparsable value throws FormatException, which stops ReadResCacheFromXML at
        /// that record.
        /// </summary>
        private DateTime GetDateTimeValue(string strTime)
        {
            DateTimeFormatInfo dtFormat = new DateTimeFormatInfo();
            dtFormat.ShortDatePattern = "yyyy-MM-dd HH:mm:ss.fff";
            return Convert.ToDateTime(strTime, dtFormat);
        }
    }
}
