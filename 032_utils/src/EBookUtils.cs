/*
 * Keeps the e-book settings, a mobile flag and the last book resource id, in one shared static
 * ConfigInfo. Init fills it from the profile config, and the property setters write it back to
 * Config.json under streaming assets. Every accessor first creates an empty ConfigInfo if none
 * exists, so use before Init returns defaults.
 */
using UnityEngine;
using LitJson;
using System.IO;

namespace utils
{
    public class EBookUtils
    {
        public class ConfigInfo
        {
            public bool isMobile;
            public string lastBookResId;
        }

        protected static ConfigInfo s_info;

        public static bool isMobile
        {
            get
            {
                CheckConfigInfo();

                return s_info.isMobile;
            }

            set
            {
                CheckConfigInfo();

                s_info.isMobile = value;
                SaveConfig();
            }
        }

        public static string lastBookResId
        {
            get
            {
                CheckConfigInfo();

                return s_info.lastBookResId;
            }

            set
            {
                CheckConfigInfo();

                // Skips the file write when the id is unchanged, whereas the isMobile setter saves
                // on every assignment.
                if (value == s_info.lastBookResId)
                {
                    return;
                }

                s_info.lastBookResId = value;
                SaveConfig();
            }
        }



        public static bool Init()
        {
            // Parses the profile config's JSON text into a new ConfigInfo, replacing any default
            // instance created earlier.
            s_info = JsonUtility.FromJson<ConfigInfo>(VL.Profile.ReadConfig("EBook/Config/Config").ToJson());

            return true;
        }

        public static void SaveConfig()
        {

            var filePath = Application.streamingAssetsPath + "/EBook/Config/Config.json";
            // Only overwrites an existing file; without Config.json, changes live in memory only.
            if (!File.Exists(filePath))
            {
                return;
            }
            File.WriteAllText(filePath,JsonUtility.ToJson(s_info));
        }

        protected static void CheckConfigInfo()
        {
            if (null == s_info)
            {
                s_info = new ConfigInfo();
            }
        }
    }
}
