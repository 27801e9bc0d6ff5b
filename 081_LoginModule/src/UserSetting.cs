/*
 * Loads the user's setting file into a shared singleton and writes it back when the current area
 * changes. Init must run first: it always creates the config object, and it replaces that object
 * only when the file exists and holds a JSON object. AreaChange then sets the area name and
 * rewrites the whole file to the path stored during Init.
 */
using System.IO;
using LitJson;
using UnityEngine;

namespace LoginModule
{
    internal  class UserSetting
    {
        private UserSettingConfig _userSettingConfig;
        private static UserSetting instance = new UserSetting();
        private string _userSettingConfigPath;

        public static UserSetting GetInstance()
        {
            return instance;
        }
        
        public void Init(string configPath)
        {
            // Created before any early return, so GetUserSettingConfig never returns null once
            // Init has run.
            _userSettingConfig = new UserSettingConfig();

            if (string.IsNullOrEmpty(configPath))
            {
                return;
            }
            
            _userSettingConfigPath = configPath;
            if (!File.Exists(configPath))
            {
                return;
            }

            JsonData jsonData = JsonDataUtil.ReadFromFile(configPath);
            if (jsonData.IsEmpty())
            {
                return;
            }

            if (jsonData.GetJsonType() != JsonType.Object)
            {
                return;
            }

            // Read with JsonUtility, while AreaChange writes with LitJson.
            _userSettingConfig = JsonUtility.FromJson<UserSettingConfig>(jsonData.ToJson());
        }

        public UserSettingConfig GetUserSettingConfig()
        {
            return _userSettingConfig;
        }

        public void AreaChange(string areaName)
        {
            // Throws if Init has not run, because the config object is only created there.
            _userSettingConfig.CurrrentAreaName = areaName;
            
            JsonData jsonData = JsonMapper.ToObject(JsonMapper.ToJson(_userSettingConfig));
            JsonDataUtil.WriteStringToFile(_userSettingConfigPath, jsonData.ToJson());
        }
    }
}
