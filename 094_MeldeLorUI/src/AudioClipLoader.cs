/*
 * Loads audio clips and reads audio lengths for Unity game objects through WWW requests that run
 * as coroutine tasks. Load keeps one LoaderTask per target in _loaderInfo, aborting any earlier
 * load for that target, and queues the task. When the request ends, the stored callback gets the
 * error text and the clip, and the entry is removed. Abort and UnloadObject remove the entry and
 * stop its task, and UnloadObject also destroys the target's AudioSource clip. On the Windows
 * player or editor, MP3 paths go through NAudioPlayer: it reads the length, and for loading it is
 * given the MP3 path and a derived .wav path before the request starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace MeldeLor.UI
{
    /// <summary>
    /// 音频文件加载器
    /// </summary>
    public class AudioClipLoader
    {
        /// <summary>
        /// Created on first access to Instance; the private constructor keeps it the only instance.
        /// </summary>
        private static AudioClipLoader _instance = null;
        public static AudioClipLoader Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new AudioClipLoader();
                return _instance;
            }
        }

        /// <summary>
        /// Holds at most one pending load per GameObject, keyed by the target, with its url, task
        /// and callback.
        /// </summary>
        private readonly Dictionary<GameObject, LoaderTask> _loaderInfo;
        /// <summary>
        /// The latest request and the target it was started for; a newer load overwrites both.
        /// </summary>
        private UnityEngine.WWW _audioRequest;
        private GameObject _audioRequestTarget;

        private AudioClipLoader()
        {
            _loaderInfo = new Dictionary<GameObject, LoaderTask>();
        }

        /// <summary>
        /// 获取媒体播放时常
        /// </summary>
        /// <param name="url">文件路径</param>
        /// <param name="callback">返回音频时常回调</param>
        public void GetAudioLength(string url, System.Action<string, float> callback)
        {
            AudioType audioType = GetAudioType(url);
            // MP3 files on the Windows player or editor are measured by NAudioPlayer; every other
            // case runs the WWW coroutine below.
            if (audioType == AudioType.MPEG && (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor))
            {
                NAudioPlayer.GetMp3Length(url, callback);
            }
            else
            {
                TaskManager.Task.CreateTask(RequestAudioLength(url, callback), true);
            }
        }

        /// <summary>
        /// 加载一段音频数据
        /// </summary>
        /// <param name="url">文件路径</param>
        /// <param name="callback">返回audioClip音频数据回调</param>
        public void Load(GameObject target, string url, System.Action<string, AudioClip> callback)
        {
            // A null target or empty url gets an error message and a null clip; LoadAudioData
            // repeats the same check and returns without a second callback.
            if (target == null || string.IsNullOrEmpty(url))
                callback?.Invoke("音频控件已销毁或者路径不正确", null);
            LoadAudioData(target, url, callback);
        }
        /// <summary>
        /// 停止Task
        /// </summary>
        /// <param name="target"></param>
        /// <param name="url"></param>
        public void Abort(GameObject target, string url)
        {
            // The current request is disposed only when it belongs to this target.
            if (ReferenceEquals(target, _audioRequestTarget)) AbortRequest();
            if (target != null && _loaderInfo.ContainsKey(target))
            {
                // The task is stopped and the entry removed without calling its callback, so an
                // aborted load never reports a result.
                _loaderInfo[target].Task?.Stop();
                _loaderInfo[target].Task = null;
                _loaderInfo[target].Url = null;
                _loaderInfo[target].Act = null;
                _loaderInfo.Remove(target);
            }
        }

        /// <summary>
        /// 卸载一段音频数据
        /// </summary>
        /// <param name="url">路径</param>
        public void UnloadObject(GameObject target, string url)
        {
            Abort(target, url);
            // The target must not be null here, because GetComponent is called on it directly.
            var audioS = target.GetComponent<AudioSource>();
            if (audioS && audioS.clip)
            {
                // The true argument lets DestroyImmediate destroy the clip even when it is an
                // asset.
                UnityEngine.Object.DestroyImmediate(audioS.clip, true);
            }
        }

        private void AbortRequest()
        {
            if (_audioRequest == null)
            {
                return;
            }

            _audioRequest.Dispose();
            _audioRequest = null;
        }
        /// <summary>
        /// 请求音频数据
        /// </summary>
        /// <param name="target"></param>
        /// <param name="url"></param>
        // ReSharper disable once InconsistentNaming
        private void LoadAudioData(GameObject target, string url, System.Action<string, AudioClip> callback)
        {
            if (target == null || string.IsNullOrEmpty(url)) return;
            // A second load for the same target aborts the first, so only the newest callback is
            // kept and fired.
            if (_loaderInfo.ContainsKey(target)) Abort(target, _loaderInfo[target].Url);
            var tak = TaskManager.Task.CreateTask(RequestLoadData(target, url), false);
            // The entry is stored before the task is queued, so the coroutine can find it when the
            // request finishes.
            _loaderInfo.Add(target, new LoaderTask(url, tak, callback));
            AudioClipLoaderQueue.Add(tak);
        }

        /// <summary>
        /// 请求音频数据，通过协程请求，运用Www
        /// </summary>
        /// <param name="target"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private IEnumerator RequestLoadData(GameObject target, string filePath)
        {
            string wwwURL = filePath;
            AudioType audioType = GetAudioType(filePath);
            if (audioType == AudioType.MPEG && (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor))
            {
                string ex = Path.GetExtension(wwwURL);
                // Example: "C:/a/song.mp3" gives ex ".mp3" and wwwURL "C:/a/song.wav", which is
                // the URL then requested.
                wwwURL = wwwURL.Replace(ex, ".wav");
                NAudioPlayer.CreateWaveFromMp3(wwwURL, filePath);
            }
            // Only one request is held in this field at a time; a newer load overwrites it, and
            // Abort disposes the current request only for the target that owns it.
            _audioRequest = new WWW(new Uri(wwwURL).AbsoluteUri);
            _audioRequestTarget = target;
            yield return _audioRequest;
            AudioClip clip = null;
            // A clip is built only when the request finished without error; the arguments ask for
            // a 2D, streamed clip.
            if (_audioRequest.isDone && string.IsNullOrEmpty(_audioRequest.error))
            {
                clip = _audioRequest.GetAudioClip(false, true);
            }
            // The entry is missing if the load was aborted meanwhile, and then no callback is
            // made.
            if (_loaderInfo.ContainsKey(target))
            {
                _loaderInfo[target].Act?.Invoke(_audioRequest.error, clip);
                _loaderInfo[target].Task = null;
                _loaderInfo[target].Url = null;
                _loaderInfo[target] = null;
                _loaderInfo.Remove(target);
            }
            _audioRequest.Dispose();
            _audioRequest = null;
        }

        private IEnumerator RequestAudioLength(string url, System.Action<string, float> callback)
        {
            // The path is turned into a file URL, each part escaped.
            UnityEngine.WWW www = new UnityEngine.WWW(new Uri(url).AbsoluteUri);
            yield return www;
            AudioClip clip = null;
            // On error the callback gets the error text and a length of 0.
            if (string.IsNullOrEmpty(www.error)) clip = www.GetAudioClip(false, true);
            else callback.Invoke(www.error, 0);
            if (clip != null)
            {
                // The clip is destroyed right after its length is reported, since only the length
                // is needed.
                callback.Invoke(string.Empty, clip.length);
                UnityEngine.Object.DestroyImmediate(clip, true);
            }
            else if (string.IsNullOrEmpty(www.error))
            {
                // No error but no clip still reports a length of 0 with an empty error.
                callback.Invoke(string.Empty, 0f);
            }
            www.Dispose();
        }
        private static AudioType GetAudioType(string filePath)
        {
            AudioType audio = AudioType.UNKNOWN;
            if (!string.IsNullOrEmpty(filePath))
            {
                // The type comes from the last dot-separated part, upper-cased: "Music/Theme.Mp3"
                // splits to ["MUSIC/THEME", "MP3"] and gives MPEG, while "readme" has one part and
                // gives UNKNOWN.
                string[] arr = filePath.ToUpper().Split('.');
                if (arr.Length < 2) return audio;
                switch (arr[arr.Length - 1])
                {
                    case "MP3":
                        audio = AudioType.MPEG;
                        break;
                    case "WAV":
                        audio = AudioType.WAV;
                        break;
                    case "OGG":
                        audio = AudioType.OGGVORBIS;
                        break;
                    default:
                        audio = AudioType.UNKNOWN;
                        break;
                }
            }
            return audio;
        }
        /// <summary>
        /// 请求任务描述
        /// </summary>
        private class LoaderTask
        {
            /// <summary>
            /// The fields are set to null before an entry is removed, so a LoaderTask keeps no
            /// reference to its task or callback once removed.
            /// </summary>
            public string Url;
            public TaskManager.Task Task;
            public System.Action<string, AudioClip> Act;

            public LoaderTask(string url, TaskManager.Task task, System.Action<string, AudioClip> act)
            {
                Url = url;
                Task = task;
                Act = act;
            }

        }

    }
}
