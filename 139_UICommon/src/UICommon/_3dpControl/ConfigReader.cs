/*
 * Loads configuration text three ways and hands it to caller callbacks: as a TextAsset through the
 * resolved runtime resource loader, through a WWW request run as a coroutine task, or from
 * Resources. Only the WWW path is asynchronous and keeps state, which is the one task it is
 * running.
 */
using System.Collections;
using System.IO;
using Autofac;
using Common;
using UICommon.ResourcesLoader;
using UnityEngine;

namespace UICommon._3dpControl
{
    public class ConfigReader
    {
        /// <summary>
        /// Holds the most recent WWW load so that a new request can stop the earlier one first.
        /// </summary>
        private global::Common.Task _loadTask = null;

        public delegate void OnConfigLoadDelegate(string text);
        
        public void ReadIniFromStreaming(string abpath, string assetName, OnConfigLoadDelegate onConfigLoadSuccessed, OnConfigLoadDelegate onConfigLoadFailed, bool relactive=true)
        {
            var loader = DependencyInjection.Container.Resolve<IRuntimeResourceLoader>();
            // The relactive flag goes to the loader unchanged, and the text is passed on only when
            // the loader calls back with the asset.
            loader.LoadSync<TextAsset>(abpath, assetName, u =>
            {
                if (onConfigLoadSuccessed != null)
                    onConfigLoadSuccessed(u.text);
            }, relactive);
        }

        public void ReadIniFromStreaming(string path, OnConfigLoadDelegate onConfigLoadSuccessed, OnConfigLoadDelegate onConfigLoadFailed)
        {
            // Stops any earlier load before starting the new one, so each reader tracks a single
            // load at a time.
            _loadTask?.Stop();
            _loadTask = global::Common.Task.CreateTask(Loadwww(path, onConfigLoadSuccessed, onConfigLoadFailed), true);
        }

        private IEnumerator Loadwww(string path, OnConfigLoadDelegate onConfigLoadSuccessed, OnConfigLoadDelegate onConfigLoadFailed)
        {
            if (!File.Exists(path))
            {
                yield return null;
            }

            WWW www = new WWW(path);
            yield return www;

            // A non-empty error goes to the failure callback and ends the coroutine before the
            // success check is reached.
            if (!string.IsNullOrEmpty(www.error))
            {
                if (onConfigLoadFailed != null)
                    onConfigLoadFailed(www.error);
                yield break;
            }

            if (www.isDone)
            {
                if (onConfigLoadSuccessed != null)
                    onConfigLoadSuccessed(www.text);
            }
        }

        public void ReadIniFromResource(string path, OnConfigLoadDelegate onConfigLoadSuccessed, OnConfigLoadDelegate onConfigLoadFailed)
        {
            TextAsset asset = Resources.Load<TextAsset>(path);
            if (asset == null)
            {
                if(onConfigLoadFailed == null)
                    return;
                
                // The failure message is a fixed prefix with the requested path appended to it.
                onConfigLoadFailed("文件不存在，读取失败" + path);
                return;
            }

            if (onConfigLoadSuccessed == null) return;
            onConfigLoadSuccessed(asset.text);
        }
    }
}
