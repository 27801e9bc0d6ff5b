/*
 * Holds a language table read from a JSON file and looks values up in both directions. Init loads
 * the file when its path is non-empty. Both lookups read the "LanguageType" object inside it,
 * which maps names to codes. For example, with {"LanguageType":{"English":"en"}},
 * GetLanguageCode("English") gives "en" and GetLanguageName("en") gives "English". Missing or
 * wrongly shaped data yields an empty string.
 */
using System;
using UnityEngine;
using LitJson;

namespace LoginModule
{
    /// <summary>
    /// 语言类型配置
    /// </summary>
    internal class LanguageTypeConfig
    {
        #region 单例对象
        //直接实例化单例对象，相对于懒汉式属于饿汉式
        private static LanguageTypeConfig instance = new LanguageTypeConfig();

        #region 字段
        /// <summary>
        /// Root JSON loaded by Init; it stays null until Init is called with a non-empty path.
        /// </summary>
        private JsonData _languageType;
        #endregion

        /// <summary>
        /// 提供对单例对象的访问
        /// </summary>
        /// <returns></returns>
        public static LanguageTypeConfig GetInstance()
        {
            return instance;
        }


        #endregion



        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="configPath"></param>
        public void Init(string configPath)
        {
            // An empty path leaves any table loaded earlier in place.
            if (String.IsNullOrEmpty(configPath))
            {
                return;
            }
            _languageType = JsonDataUtil.ReadFromFile(configPath);
        }

        /// <summary>
        /// 获取语言代码
        /// </summary>
        /// <returns></returns>
        public string GetLanguageCode(string name)
        {
            if (_languageType.IsEmpty())
            {
                return "";
            }
            if (_languageType.GetJsonType() != JsonType.Object
                || !_languageType.ContainsKey("LanguageType"))
            {
                return "";
            }
            JsonData userSettingConfig = _languageType["LanguageType"];
            if (!userSettingConfig.ContainsKey(name))
            {
                return "";
            }
            return userSettingConfig[name].AsString;
        }

        /// <summary>
        /// 获取语言名称
        /// </summary>
        /// <returns></returns>
        public string GetLanguageName(string code)
        {
            if (_languageType.IsEmpty())
            {
                return "";
            }
            if (_languageType.GetJsonType() != JsonType.Object
                || !_languageType.ContainsKey("LanguageType"))
            {
                return "";
            }
            JsonData userSettingConfig = _languageType["LanguageType"];
            // Linear scan in key order; if two names share a code, the first one found is
            // returned.
            foreach (string key in userSettingConfig.Keys)
            {
                if (userSettingConfig[key].AsString == code)
                {
                    return key;
                }
            }
            return "";
        }

    }



}
