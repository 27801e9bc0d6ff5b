/*
 * Starts the public-resources plugin in two asynchronous steps chained with UniRx. The first step
 * reads a JSON config from streaming assets and, when that config yields a host info object,
 * starts the resource factory. The second step waits for the classification component's callback;
 * on success it attaches a collection service and sets the current language. Initialize is the
 * entry point, and isInitFinish becomes true only after both steps have emitted. If either step
 * raises an error, the flag stays false.
 */
using System;
using System.IO;
using ResClassify;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using GarreLor;
using FrameworkCore.Common;
using FrameworkCore.Serialize.LitJson;
using PublicResourcesPlugin.Scripts.Bean;
using PublicResourcesPlugin.Scripts.Common;
using PublicResourcesPlugin.Scripts.Model;
using PublicResourcesPlugin.Scripts.Common.Mobile;
using Localization.Loc;

namespace PublicResourcesPlugin
{
    public class PublicResourcesPlugin
    {
        /// <summary>
        /// One shared instance, created when the class is first used; GetInstance always returns
        /// this object.
        /// </summary>
        private static PublicResourcesPlugin Instance = new PublicResourcesPlugin(); 

        /// <summary>
        /// Appended straight to Application.streamingAssetsPath, which has no trailing slash, so
        /// the path starts with one.
        /// </summary>
        private const string RESFACTROY = "/ResFactory/ResManagerConfig.json";

        //用于外部确认整个插件初始化是否结束
        public bool isInitFinish = false;
        
        public static PublicResourcesPlugin GetInstance()
        {
            return Instance;
        }

        public bool IsInit()
        {
            return isInitFinish;
        }

        private void InitPublicResuorcesPlugin()
        {
            // The flag is set only when the whole chain finishes, so this guard skips only calls
            // made after a successful run.
            if (isInitFinish)
            {
                return;
            }
            
            // SelectMany starts InitResClassify only after InitResFactroy emits. Its result
            // selector wraps the classify result in an object the subscriber ignores. Each step
            // emits once, so the flag is set at most once per chain, and an error in either step
            // means onNext never runs.
            InitResFactroy().SelectMany(resFactoryInit => InitResClassify(), (resFactoryInit, resClassify) => new { resClassify }).Subscribe(info =>
                {
                    isInitFinish = true;
                });
        }

        /// <summary>
        /// 插件的入口初始化函数
        /// </summary>
        public void Initialize()
        {
            InitPublicResuorcesPlugin();   
        }

        /// <summary>
        /// 初始化ResFactory
        /// </summary>
        private UniRx.IObservable<bool> InitResFactroy()
        {
            return Observable.Create<bool>(x =>
            {
                // Stays empty when the file is missing, which skips the factory setup but still
                // lets the step report success.
                string strInitResInfo = string.Empty;

                try
                {
                    string resfactroyPath = Application.streamingAssetsPath + RESFACTROY;
            
                    if (File.Exists(resfactroyPath))
                    {
                        StreamReader sr = new StreamReader(resfactroyPath);
                        strInitResInfo = sr.ReadToEnd();
                        sr.Close();
                    }

                    HostInfoBean hostInfoBean;
                    if (!string.IsNullOrEmpty(strInitResInfo))
                    {
                        // The text is parsed with LitJson and written back to JSON before
                        // JsonUtility maps it, and the bean is only checked for null here.
                        hostInfoBean = JsonUtility.FromJson<HostInfoBean>(JsonMapper.ToObject(strInitResInfo).ToJson());

                        if (hostInfoBean != null)
                        {
                            string strResFactoryPath = Application.streamingAssetsPath + "/";
                            ResFactory.Instance.Init(strResFactoryPath, false, "ResManagerCache", 0);
                        }
                    }

                    // Emits true on every path that did not throw, including a missing or empty
                    // config.
                    x.OnNext(true);
                    x.OnCompleted();
                }
                catch (Exception e)
                {
                    // Errors from reading or parsing go to the error channel, so InitResClassify
                    // never starts.
                    x.OnError(e);
                }
                
                return Disposable.Empty;
            });
        }
        
        /// <summary>
        /// 初始化ResClassify
        /// </summary>
        private UniRx.IObservable<bool> InitResClassify()
        {
            return Observable.Create<bool>(x =>
            {
                // Completion comes only when Init invokes this callback, which may be later than
                // this call returns.
                ResClassifyComponent.Instance.Init((bool info) =>
                {
                    if (info)
                    {
                        var serverObj = ResClassifyComponent.Instance.GetServerObj();
                        // Checked first so a repeated success does not add a second
                        // CollectApiService to the same object.
                        if (serverObj.GetComponent<CollectApiService>() == null)
                        {
                            serverObj.AddComponent<CollectApiService>();
                        }
                        ResInfoConfig.Instance.SetLanguage(LocalizationManager.CurrentLanguageCode);
                        
                        x.OnNext(info);
                        x.OnCompleted();
                    }
                    else
                    {
                        Debug.LogError("ResClassifyComponent init fail");
                        x.OnError(new Exception("ResClassifyComponent init fail"));
                    }
                });
                
                return Disposable.Empty;
            });
        }
    }
}
