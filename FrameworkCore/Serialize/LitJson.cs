// Company library FrameworkCore, written from its callers: FrameworkCore.Serialize.LitJson is the framework's LitJson, the
// LitJson package's JsonData and JsonMapper (every node read is the framework's JsonData) with the framework's own members:
// a JSON file read into JsonData and JsonData written to a file.
using System;
using System.IO;
using System.Text;

namespace FrameworkCore.Serialize.LitJson
{
    public class JsonData : global::LitJson.JsonData
    {
        /// <summary>The JSON in a file, or null when the file is missing or holds no JSON.</summary>
        public static JsonData ReadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
            try
            {
                return JsonMapper.ToObject(File.ReadAllText(path, Encoding.UTF8));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Writes the JSON text (indented) to a file, making its folder if needed.</summary>
        public void WriteToFile(string path)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
            var writer = new global::LitJson.JsonWriter { PrettyPrint = true };
            ToJson(writer);
            File.WriteAllText(path, writer.ToString(), new UTF8Encoding(false));
        }
    }

    public static class JsonMapper
    {
        public static string ToJson(object obj)
        {
            return global::LitJson.JsonMapper.ToJson(obj);
        }

        /// <summary>The JSON text as a tree of JsonData.</summary>
        public static JsonData ToObject(string json)
        {
            return (JsonData)global::LitJson.JsonMapper.ToWrapper(() => new JsonData(), json);
        }

        public static T ToObject<T>(string json)
        {
            return global::LitJson.JsonMapper.ToObject<T>(json);
        }
    }
}
