#if !ALIPLAY && !ALIPLAYPC
using Welrazo.MessageHelper;
using EBookPlugin.Scripts.Config;
using Localization.Loc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace EBookPlugin.Scripts.Config
{
public class UpdaterLanguageListener:MonoBehaviour
{
    //更新多语言的反射配置
    private string updateLanguageReflectConfig = "/EBook/Config/UpdateLanguageReflectionConfig.json";
    //配置文件根节点
    private  string configPath = "/AutoPatch/LanguageConfig.json";
    //多语言反射字典（key=电子书多语言，value=ndbook多语言）
    private Dictionary<string,string> languageReflectDict = new Dictionary<string,string>();

    void Start()
    {
        LoadReflectConfig();
        LoadLanguageConfig();
        //多语言切换监听，并保存至文件
        MessageHelper.AddListener<string,string>("MSG_ON_LOCALIZATION_LANGUAGE_CHANGE", (languageNmae,languageCode) => {
            Save(languageCode);
        });
    }

    //加载反射配置
    private void LoadReflectConfig()
    {
        string filePath = Application.streamingAssetsPath + updateLanguageReflectConfig;
        string result = LoadFile(filePath);
        if (!string.IsNullOrEmpty(result))
        {
            languageReflectDict = JsonConvert.DeserializeObject<Dictionary<string, string>>(result);
        }
    }

    //加载配置语言，并切换selbeZo语言
    private void LoadLanguageConfig()
    {
        string configFilePath = GetConfigPath();
        //加载配置文件
        string result = LoadFile(configFilePath);
        if (!string.IsNullOrEmpty(result))
        {
            Root root = JsonConvert.DeserializeObject<Root>(result);
            if (root == null || root.settingConfig == null)
            {
                return;
            }
            string languageType = root.settingConfig.languageType;
            if (languageReflectDict==null || languageReflectDict.ContainsValue(languageType) == false)
            {
                return;
            }
            foreach (var item in languageReflectDict)
            {
                if (item.Value.Equals(languageType))
                {
                    //切换selbeZo语言
                    LocalizationManager.SetLanguageByCode(item.Key);
                }
            }
        }
    }

    
    //读取文件内容
    private string LoadFile(string filePath)
    {
        string result = string.Empty;
        try
        {
            //读取文件
            if (!File.Exists(filePath))
            {
                return result;
            }
            StreamReader sr = new StreamReader(filePath); 
            result = sr.ReadToEnd();
            sr.Close();
        }
        catch (Exception)
        {
            Debug.LogError("read Config fail");
        }
        return result;
    }

    //切换语言，获得反射后的selbeZo语言
    private string SwitchLanguage(string languageCode)
    {
        if (languageReflectDict==null ||languageReflectDict.ContainsKey(languageCode) == false)
        {
            return null;
        }
        return languageReflectDict[languageCode];
    }

    //获得配置文件路径
    private string GetConfigPath()
    {
        //返回配置文件路径
        return System.Environment.CurrentDirectory + configPath;
    }

    //保存设置
    private void Save(string languageCode)
    {
        string newLanguage = SwitchLanguage(languageCode);
        if (string.IsNullOrEmpty(newLanguage))
        {
            return;
        }

        //修改TSetting配置文件，设置新的阅读设置
        Root root = new Root();
        SettingConfig settingConfig = new SettingConfig();
        settingConfig.languageType = newLanguage;
        root.settingConfig = settingConfig;
        string jsonStr = JsonConvert.SerializeObject(root);
        if (string.IsNullOrEmpty(jsonStr))
        {
            return;
        }
        WriteIn(jsonStr,GetConfigPath());
    }
    //设置写入文件，完成设置切换
    private void WriteIn(string data,string path)
    {
        FileInfo fileInfo = new FileInfo(path);
        if (!Directory.Exists(fileInfo.DirectoryName))
        {
            Debug.LogError(fileInfo.DirectoryName + "no exists");
            return;
        }
        try
        {
            FileStream fileStream = new FileStream(path, System.IO.FileMode.Create);
            StreamWriter sr = new StreamWriter(fileStream);
            sr.WriteLine(data);
            sr.Close();
            fileStream.Close();
        }
        catch (Exception)
        {
            Debug.Log("write settingconfig fail");
        }
    }
}

//查看，阅读设置
public class SettingConfig
{
    /// <summary>
    /// 书籍的语言
    /// </summary>
    public string languageType { get; set; }
}

public class Root
{
    public SettingConfig settingConfig { get; set; }
}
}
#endif
