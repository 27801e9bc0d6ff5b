using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;

namespace PostProcessing.Common
{
	public static class XmlUtils
	{
		public static T LoadFromXml<T>(string xml)
		{
			var mySerializer = new XmlSerializer(typeof(T));
			using (StringReader sr = new StringReader(xml))
			{
				return (T)mySerializer.Deserialize(sr);
			}
		}

		public static object LoadFromXml(Type type, string xml)
		{
			var mySerializer = new XmlSerializer(type);
			using (StringReader sr = new StringReader(xml))
			{
				return mySerializer.Deserialize(sr);
			}
		}

		/// <summary>
		/// Serializes with the runtime type, so derived members are written even when called
		/// through a base reference.
		/// </summary>
		public static string ToXml(this object obj)
		{
			var mySerializer = new XmlSerializer(obj.GetType());
			var sb = new StringBuilder();
			mySerializer.Serialize(new StringWriter(sb), obj);
			return sb.ToString();
		}

		/// <summary>
		/// Deep copy through XML: only members that XmlSerializer handles survive, and the runtime
		/// type must have a parameterless constructor.
		/// </summary>
		public static T CloneByXml<T>(this T obj)
		{
			return (T)LoadFromXml(obj.GetType(), ToXml(obj));
		}
	}
}
