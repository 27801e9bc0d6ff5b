using System.IO;
using LitJson;
using UnityEngine;

namespace VL
{
    /// <summary>
    /// The company's config reader: a config is named by its path under StreamingAssets without
    /// the extension ("EBook/Config/Config" reads StreamingAssets/EBook/Config/Config.json).
    /// </summary>
    public static class Profile
    {
        public static JsonData ReadConfig(string name)
        {
            string path = Application.streamingAssetsPath + "/" + name + ".json";
            return JsonMapper.ToObject(File.ReadAllText(path));
        }
    }
}
