/*
 * Drives panorama playback for the current media item. Init loads a local asset bundle scene,
 * works out the media and layout codes, and for type 100 caches tag info for the folder's .mp4
 * files. Play writes those codes, the path, title, library directory and key into a JSON string
 * and has the current scene build a panorama root node from it. The created object is kept so that
 * Stop can destroy it, so Init has to run before Play.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using VideoTag;
using obtaro;
using System.Collections;
using Player3DPPlugin.Scripts.InitFactory;
using PlayerShellCommon.EventDispatcher;
using PlayerShellCommon.WebSocket;
using PlayerShellPlugin.Common.Log;
using PlayerShellPlugin.Scripts;
using PlayerShellPlugin.Scripts.Widget;
using PlayerShellPlugin.Scripts.Widget.Tips;
using PlayerShellPlugin.Scripts._3DPWarpper.Warppers;
// using Scene; -- the 3DP framework's namespace, whose scene 073's GUISceneManager.Scene stands in for; a namespace Scene would hide that class
using GUISceneManager; // SceneMgr (112): its scene manager stands in 073
using Tomato;
using PlayerShellCommon;

namespace PlayerShellPlugin.Scripts._3DPWarpper.Warppers
{
    public class PanoramaWarpper : AWarpperBase
    {
        /// <summary>
        /// Set only in Play's completion callback; Stop destroys it and resets it to null, so
        /// calling Stop again does nothing.
        /// </summary>
        private GameObject panoramaGameObject = null;
        private string _vlcLibPath;
        private string _localScenePath;
        private int _type; // 媒体类型
        private int _layoutType; // 媒体二级类型

        public PanoramaWarpper()
        {
            // Default library directory, two levels above the data folder; GetPlayParam uses it
            // only when the media info has no ext.
            _vlcLibPath = Application.dataPath + "/../../ModuleLibs/";
            _localScenePath =
                Application.streamingAssetsPath + "/PlayerShellPlugin/panorama_main.assetbundle";
        }

        public override IEnumerator Init()
        {
            var initFinish = false;
            EventDispatcher.TriggerEvent(MessageField.UpdateLoading, 0.3f, "");
            yield return base.Init();
            // These are the raw codes from the media info; ConvertType may overwrite both, so it
            // has to run after these reads.
            _type = (int)GlobalValues.CurrentMediaInfo.mediatype;
            _layoutType = (int)GlobalValues.CurrentMediaInfo.medialayouttype;
            initFinish = false;
            EventDispatcher.TriggerEvent(MessageField.UpdateLoading, 0.4f, "");
            yield return LoadScene(_localScenePath, null, null);
            ConvertType();
            // This is checked after ConvertType, which only ever writes 20 or 10, so a mapped _3DP
            // format never reaches the tag cache.
            if (_type == 100)
            {
                //tag init
                InitVideoListData();
            }

            initFinish = true;

            yield return new WaitUntil(() => initFinish);
        }

        /// <summary>
        /// Applies only to _3DP media and maps the format string to a fixed type and layout pair;
        /// for example, TEXTURE_360 gives type 10, layout 1. An unknown format or another media
        /// type leaves the values read in Init unchanged.
        /// </summary>
        private void ConvertType()
        {
            var type = GlobalValues.CurrentMediaInfo.mediatype;
            if (type != PlayerShellCommon.Data.MEDIA_TYPE._3DP)
                return;
            switch (GlobalValues.CurrentMediaInfo.format)
            {
                case "MOVIE_360":
                    _type = 20;
                    _layoutType = 1;
                    break;
                case "MOVIE":
                    _type = 20;
                    _layoutType = 19;
                    break;
                case "TEXTURE_360":
                    _type = 10;
                    _layoutType = 1;
                    break;
                case "TEXTURE_IMAGE":
                    _type = 10;
                    _layoutType = 19;
                    break;
            }
        }

        /// <summary>
        /// Keeps only files whose extension equals .mp4 exactly, so the match is case-sensitive and
        /// .MP4 is skipped, then hands them to the tag proxy in one array. An empty folder passes
        /// an empty array, and a missing folder makes GetFiles throw.
        /// </summary>
        private void InitVideoListData()
        {
            var dir = new DirectoryInfo(GlobalValues.CurrentMediaInfo.path);
            var fileInfos = new List<FileInfo>();
            var files = dir.GetFiles();
            for (var i = 0; i < files.Length; i++)
            {
                PlayerLogger.Log("Extension " + files[i].Extension);
                if (files[i].Extension == ".mp4")
                {
                    fileInfos.Add(files[i]);
                }
            }
            Singleton<VideoTagInfoProxy>.GetInstance().ReadFilesToCache(fileInfos.ToArray());
        }

        /// <summary>
        /// The flag is set only by the node callback, so the coroutine does not finish until the
        /// panorama node exists.
        /// </summary>
        public override IEnumerator Play(string param, System.Action<GameObject> playCallback)
        {
            var finish = false;
            var playParam = GetPlayParam();
            // Progress is reported as 0.5 plus half the node progress, continuing the bar after
            // Init's 0.4; a node progress of 0.6 shows 0.8.
            CurrentScene.CreateSceneNode(playParam, SceneNodeType.ROOT_3DGEOMETRY_HDP_PANORAMA, (node, success) =>
                {
                    finish = true;
                    panoramaGameObject = node.RealObject;
                    playCallback?.Invoke(node.RealObject);
                    LoadFinishTriggerEvent();

                    // Layout 19 skips the panorama guide, and every other layout shows it.
                    if (_layoutType != 19)
                    {
                        PlayerShellCommon.EventDispatcher.EventDispatcher.TriggerEvent(MessageField.ShowGuids, "Panorama");
                    }
                }, (node) => { EventDispatcher.TriggerEvent(MessageField.UpdateLoading, 0.5f + (node.Progress / 2), ""); }, null, null)
                ;
            yield return new WaitUntil(() => finish);
        }

        /// <summary>
        /// Builds the JSON by concatenation after turning backslashes into forward slashes.
        /// Example: type 20, layout 1 and path C:\v\a.mp4 give {"media_type":
        /// 20,"media_layout_type": 1,"path": "C:/v/a.mp4","name": ...
        /// </summary>
        private string GetPlayParam()
        {
            var vlcKey = GetVlcKey();
            var path = GlobalValues.CurrentMediaInfo.path.Replace("\\", "/");
            // A missing ext falls back to the default module library path.
            var vlcPath = (GlobalValues.CurrentMediaInfo.ext != null
                ? GlobalValues.CurrentMediaInfo.ext.module_lib_dir
                : _vlcLibPath).Replace("\\", "/");
            var playParam = "{\"media_type\": " + _type;
            playParam += ",\"media_layout_type\": " + _layoutType;
            playParam += ",\"path\": \"" + path;
            playParam += "\",\"name\": \"" + GlobalValues.CurrentMediaInfo.title;
            playParam += "\",\"vlclib\": \"" + vlcPath;
            playParam += "\",\"key\": \"" + vlcKey;
            playParam += "\"}";
            return playParam;
        }

        /// <summary>
        /// Returns an empty key when there is no ext or its key is null or empty.
        /// </summary>
        private string GetVlcKey()
        {
            var info = GlobalValues.CurrentMediaInfo.ext;
            if (info == null || string.IsNullOrEmpty(info.vlckey))
            {
                return "";
            }

            return info.vlckey;
        }

        /// <summary>
        /// Destroys the object immediately rather than at frame end and clears the reference before
        /// the base class runs its own stop.
        /// </summary>
        public override void Stop()
        {
            if (panoramaGameObject != null)
            {
                GameObject.DestroyImmediate(panoramaGameObject);
                panoramaGameObject = null;
            }
            base.Stop();
        }
    }
}
