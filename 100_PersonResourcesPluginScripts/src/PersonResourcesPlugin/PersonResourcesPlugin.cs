using System;
using System.IO;
using FrameworkCore.Serialize.LitJson;
using GarreLor;
using Localization.Loc;
using PersonResourcesPlugin.Scripts.Bean;
using ResClassify;
using UnityEngine;

namespace PersonResourcesPlugin
{
    /// <summary>
    /// The shelf plug-in's process-wide entry, as 031's EBookMain calls it before it opens the shelf or the mobile
    /// book bag: Initialize sets up ResFactory from StreamingAssets/ResFactory/ResManagerConfig.json and then
    /// ResClassify with the collect service, as the store's PublicResourcesPlugin does, and isInitFinish turns true
    /// once ResClassify is ready; the reader clears it on logout so the next user's shelf starts afresh.
    /// </summary>
    public class PersonResourcesPlugin
    {
        private static readonly PersonResourcesPlugin Instance = new PersonResourcesPlugin();

        private const string RESFACTROY = "/ResFactory/ResManagerConfig.json";

        //用于外部确认整个插件初始化是否结束
        public bool isInitFinish = false;

        public static PersonResourcesPlugin GetInstance()
        {
            return Instance;
        }

        /// <summary>插件的入口初始化函数</summary>
        public void Initialize()
        {
            if (isInitFinish)
            {
                return;
            }
            InitResFactory();
            ResClassifyComponent.Instance.Init((bool info) =>
            {
                if (!info)
                {
                    Debug.LogError("ResClassifyComponent init fail");
                    return;
                }
                GameObject serObj = ResClassifyComponent.Instance.GetServerObj();
                if (serObj && serObj.GetComponent<CollectApiService>() == null)
                {
                    serObj.AddComponent<CollectApiService>();
                }
                ResInfoConfig.Instance.SetLanguage(LocalizationManager.CurrentLanguageCode);
                isInitFinish = true;
            });
        }

        private void InitResFactory()
        {
            try
            {
                string path = Application.streamingAssetsPath + RESFACTROY;
                string config = File.Exists(path) ? File.ReadAllText(path) : string.Empty;
                if (!string.IsNullOrEmpty(config) && JsonUtility.FromJson<HostInfoBean>(JsonMapper.ToObject(config).ToJson()) != null)
                {
                    ResFactory.Instance.Init(Application.streamingAssetsPath + "/", false, "ResManagerCache");
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
        }
    }
}
