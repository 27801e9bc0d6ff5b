/*
 * Keeps a list of shader names and Guids and turns it into XML and back with XmlSerializer. ToXml
 * writes to an in-memory string. LoadFromXml parses such a string, and logs and returns null
 * instead of throwing when parsing fails.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Collections.Generic;
namespace AnimalEditor.Common
{
    /// <summary>
    /// Shader资源配置
    /// </summary>
    [Serializable]
    public class ShaderResourceConfig
    {
        /// <summary>
        /// Shader数据列表
        /// </summary>
        [XmlArray(ElementName = "ShaderList")]
        public List<ShaderData> ShaderList;

        /// <summary>
        /// 序列化配置数据
        /// </summary>
        /// <returns>Xml创建解析结果</returns>
        public string ToXml()
        {
            XmlSerializer xs = new XmlSerializer(typeof(ShaderResourceConfig));
            StringBuilder strBuilder = new StringBuilder();
            // Writing through a StringWriter makes XmlSerializer declare utf-16 as the encoding in
            // the XML header.
            StringWriter strWriter = new StringWriter(strBuilder);
            xs.Serialize(strWriter, this);
            return strBuilder.ToString();
        }

        /// <summary>
        /// 从Xml获取配置信息
        /// </summary>
        /// <param name="xml">Xml字符串</param>
        /// <returns>对应的解析结果</returns>
        public static ShaderResourceConfig LoadFromXml(string xml)
        {
            // Every exception is caught, including one from a null xml argument, so callers must
            // check for a null result.
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(ShaderResourceConfig));
                return xs.Deserialize(new StringReader(xml)) as ShaderResourceConfig;
            }
            catch (Exception exception)
            {
                Debug.LogError("Shader资源配置文件加载失败 ： " + exception.Message);
                return null;
            }
        }
    }

    /// <summary>
    /// Shader数据
    /// </summary>
    [Serializable]
    public class ShaderData
    {
        /// <summary>
        /// 名称
        /// </summary>
        [XmlElement(ElementName = "Name")] public string Name;
        /// <summary>
        /// guid
        /// </summary>
        [XmlElement(ElementName = "Guid")] public string Guid;
    }
}
