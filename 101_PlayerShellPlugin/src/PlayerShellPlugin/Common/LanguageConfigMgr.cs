/*
 * Turns UI text keys, such as the constants declared here, into display strings. A JSON file in
 * StreamingAssets maps each key to a Chinese and an English text. It is parsed into _dictionary
 * once, and each lookup picks the text for the language that GlobalValues.GetLanguageEnvironment
 * reports.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Collections.Generic;
using PlayerShellPlugin.Common;
using Newtonsoft.Json;

namespace PlayerShellPlugin.Common
{
public class LanguageConfigMgr : obtaro.Singleton<LanguageConfigMgr>
{
    /// <summary>
    /// 3d360键鼠操作
    /// </summary>
    public const string LanguageKeyMouse = "mouse360";
    public const string LanguageKeyMousePanorama = "mousepanorama";
    public const string LanguageKeyMouseWheel = "mousewheel";
    public const string LanguageKeyMouseDrag = "mousedrag";
    public const string LanguageKeyMouseLeftRight = "mouseeleftright";
    public const string LanguageKeyFingerSwipe = "fingerswipe";
    public const string LanguageKeyFingerPinch = "fingerpinch";

    public const string LanguageKeyInitPosition = "initposition";

    public const string LanguageKeyIgnore = "ignore";

    public const string LanguageKeyWarningTip = "warningtip";

    public const string LanguageKeyVoc = "vocals";

    public const string LanguageKeyAcc = "accompaniment";

    Dictionary<string, LanguageConfig> _dictionary;
    public void Init()
    {
        // The file is read synchronously; if it is missing, the exception propagates and
        // _dictionary stays null.
        var configPath = Application.streamingAssetsPath + "/PlayerShellPlugin/Config/LanguageConfig.json";
        var configText = System.IO.File.ReadAllText(configPath, Encoding.UTF8);
        // Expected shape: {"ignore": {"Chinese": ..., "English": ...}, ...}; keys are compared
        // case-sensitively.
        _dictionary = JsonConvert.DeserializeObject<Dictionary<string, LanguageConfig>>(configText);
    }

    ///获取显示的值
    public string GetLanguageValue(string key)
    {
        // Nothing else reads the config: the first lookup does.
        if (_dictionary == null) Init();
        LanguageConfig config = null;
        _dictionary.TryGetValue(key, out config);
        if (config == null)
        {
            // An unknown key comes back unchanged, so the UI shows the key itself.
            return key;
        }
        // Only the exact value "en_us" selects English; any other value falls back to Chinese.
        if (GlobalValues.GetLanguageEnvironment() == "en_us")
        {
            return config.English;
        }
        return config.Chinese;
    }
}
}
