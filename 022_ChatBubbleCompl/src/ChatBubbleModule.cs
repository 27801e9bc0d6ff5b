/*
 * Keeps one lazily created bubble manager that stores where the bubble asset bundle lives and
 * builds chat bubbles. Initialize splits a bundle path into folder and file name; until it is
 * called, both properties return null. CreateBubble gets a bubble object from ChatBubbleFactory,
 * parses its JSON settings, then creates it under the parent and applies the settings. Only after
 * that chain of callbacks finishes is the bubble stored under a fresh GUID and handed to the
 * caller's callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using HtmlAgilityPack;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

namespace ChatBubbleCompl
{
    public class ChatBubbleModule
    {
        private static ChatBubbleModule _instance;
        /// <summary>
        /// Lock object for the double-checked creation in Instance.
        /// </summary>
        private static object _locker = new object();
        public static ChatBubbleModule Instance
        {
            get
            {
                // First check skips the lock once the instance exists; the second check inside the
                // lock stops two racing threads from both constructing one.
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new ChatBubbleModule();
                        }
                    }
                }

                return _instance;
            }
        }


        /// <summary>
        /// Holds only bubbles whose settings have been applied, keyed by the GUID string from
        /// CreateBubble.
        /// </summary>
        internal Dictionary<string,ChatBubbleBase> bubbleDic=new Dictionary<string, ChatBubbleBase>();

        private ChatBubbleModule()
        {
           
            
        }

        private string _assetbundleFolder;
        public string ResAssetBundleDir
        {
            get { return _assetbundleFolder; }
        }

        private string _assetbundleName;
        public string ResAssetBundleName
        {
            get { return _assetbundleName; }
        }

        /// <summary>
        /// Read once, when the class is first initialized.
        /// </summary>
        internal static string PATH_StreamingAssetsDir = Application.streamingAssetsPath;

        public void Initialize(string resAssetbundlePath)
        {
            // For "bundles/ui/chat.ab" the folder is "bundles/ui" and the name is "chat.ab".
            _assetbundleFolder=Path.GetDirectoryName(resAssetbundlePath);
            _assetbundleName=Path.GetFileName(resAssetbundlePath);
        }

        /// <summary>
        /// 创建气泡，返回气泡的控制类
        /// </summary>
        /// <param name="bubbleType">气泡类型</param>
        /// <param name="bubbleSettingJson">气泡初始化数据</param>
        /// <param name="parent">parent节点</param>
        /// <param name="callback"></param>
        /// <param name="error"></param>
        public void CreateBubble(BubbleType bubbleType,string bubbleSettingJson,string resUrl,Transform parent,Action<string,ChatBubbleBase> callback,Action<string> error)
        {
            // A new GUID per call gives each bubble its own dictionary key.
            string bubbleId=Guid.NewGuid().ToString();
            
            ChatBubbleBase chatBubble= ChatBubbleFactory.CreateBubble(bubbleType,resUrl);
            // Settings are parsed before Create so ApplySetting has data to use later.
            chatBubble.ParseSetting(bubbleSettingJson,error);
            
            chatBubble.Create(parent,()=>
            {
                chatBubble.ApplySetting(() =>
                {
                    // Add throws on a duplicate key, which the per-call GUID avoids.
                    bubbleDic.Add(bubbleId,chatBubble);
                    if (callback != null)
                    {
                        callback(bubbleId, chatBubble);
                    }
                });

            },error);
        }

        
    }

 
    

    
}
