/*
 * Reads one JSON config file, named at construction and found under ConfigPath, and keeps the
 * parsed data for GetContext, which returns null until OpenConfigFile succeeds.
 */
using LitJson;
using System.IO;
using System.Text;

namespace SRInputDeviceLib
{
	public class SRConfigLoader
	{
		private static string s_strConfigPath = "";

		private string FileName = string.Empty;

		private FileStream fs;

		private JsonData json;

		public static string ConfigPath
		{
			get
			{
				// An empty path means unset, so setting "" makes the next read rebuild the
				// default.
				if (s_strConfigPath == "")
				{
					s_strConfigPath = SRVLInputManager.ResFileManager.ConfigRootPath + "/SRInputDeviceLib/Config/Input/";
				}
				return s_strConfigPath;
			}
			set
			{
				s_strConfigPath = value;
			}
		}

		public SRConfigLoader(string fileName)
		{
			FileName = fileName;
		}

		/// <summary>
		/// Returns false for an empty file name or null JSON. The path is plain concatenation, so
		/// ConfigPath needs a trailing separator.
		/// </summary>
		public bool OpenConfigFile()
		{
			if (FileName == string.Empty)
			{
				return false;
			}
			string s = File.ReadAllText(ConfigPath + FileName, Encoding.UTF8);
			json = JsonMapper.ToObject(s);
			if (json == null)
			{
				return false;
			}
			return true;
		}

		public JsonData GetContext()
		{
			return json;
		}

		public void CloseFile()
		{
			if (fs != null)
			{
				fs.Close();
			}
		}
	}
}
