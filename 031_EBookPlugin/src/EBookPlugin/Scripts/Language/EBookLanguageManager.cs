/*
 * Gives the EBook module its localized strings through one shared instance created with the class.
 * Register must run first: it builds the CSV path under StreamingAssets, registers the EBook
 * module with LocalizationManager and keeps the returned instance, which is the only thing Get
 * reads from. Setting the language and reading the current code go straight to the static
 * LocalizationManager, not through that instance.
 */
using UnityEngine;
using Localization.Loc;

namespace EBookPlugin.Scripts.Language
{
    public class EBookLanguageManager
    {
        
        private static readonly EBookLanguageManager _eBookLanguage = new EBookLanguageManager();

        /// <summary>
        /// 获得实例
        /// </summary>
        /// <returns></returns>
        public static EBookLanguageManager GetInstance()
        {
            return _eBookLanguage;
        }

        /// <summary>
        /// 轻课包语言配置模块
        /// </summary>
        private string _languageModule = "EBook";

        /// <summary>
        /// 轻课包csv配置文件的路径
        /// </summary>
        private string _configPath = string.Empty;

        /// <summary>
        /// 本地化实例
        /// </summary>
        private LocalizationInstance _localizationInstance;

        /// <summary>
        /// 在读取资源初始化的时候调用的，用来注册绘本模块的语言配置
        /// </summary>
        public void Register()
        {
            _configPath = InitCsvPath();
            // The returned instance is the only state Get depends on, and calling Register again
            // overwrites it.
            _localizationInstance = LocalizationManager.RegisterModule(_languageModule, _configPath);
        }

        /// <summary>
        /// 初始化轻课包语言列表
        /// </summary>
        private string InitCsvPath()
        {
            return Application.streamingAssetsPath + "/EBook/Config/Localization_EBook.csv";
        }

        /// <summary>
        /// 通过LanguageCode设置语种
        /// </summary>
        /// <param name="LanguageCode">语种代号</param>
        public void SetLanguageByCode(string LanguageCode)
        {
            LocalizationManager.SetLanguageByCode(LanguageCode);
        }

        /// <summary>
        /// 获得当前语言
        /// </summary>
        /// <returns>当前语言代号</returns>
        public string GetLanguageByCode()
        {
            return LocalizationManager.GetLanguageCode();
        }


        /// <summary>
        /// 获得语言本地化条目
        /// </summary>
        public string Get(string key)
        {
            // Before Register has run the instance is null, so every key gives an empty string
            // instead of throwing.
            if (_localizationInstance != null)
                return _localizationInstance.Get(key);
            return string.Empty;
        }
    }
}
