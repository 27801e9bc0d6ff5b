/*
 * Loads audio clips from file or web URLs and reports each result through a callback. Loads are
 * tracked per GameObject in a dictionary. Starting a new load on the same GameObject, or calling
 * Abort, cancels the pending load and sends its callback an abort message. Unload also destroys
 * the AudioSource's clip. Length queries run separately and are not tracked. On Windows, MP3 files
 * are handled by NAudioUtils: for a length query, and by converting to WAV before a load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

namespace AudioFactory
{
    internal class AudioLoader : IAudioLoader
    {
        /// <summary>
        /// Holds, for one target, the running Task, its callback and its WWW request. Release
        /// clears all three references.
        /// </summary>
        private class LoaderTask
        {
            public Task Task;
            public Action<string, object> Act;
            public WWW Request;

            public LoaderTask(Task task, Action<string, object> act)
            {
                Task = task;
                Act = act;
            }
            public void Release()
            {
                Task = null;
                Act = null;
                Request = null;
            }
        }

        private static AudioLoader _instance;
        /// <summary>
        /// Holds at most one pending load per GameObject. An entry exists only from LoadData until
        /// completion or Abort, and RequestData treats a missing entry as a sign that the load was
        /// aborted.
        /// </summary>
        private readonly Dictionary<GameObject, LoaderTask> _loadingInfo;

        public static AudioLoader Instance => _instance ?? (_instance = new AudioLoader());

        private AudioLoader()
        {
            _loadingInfo = new Dictionary<GameObject, LoaderTask>();
        }

        public void GetLength(string url, Action<string, float> callback)
        {
            if (string.IsNullOrEmpty(url))
            {
                callback?.Invoke("非法路径", 0);
                AudioPlayerLogHandler.LogInfo("非法路径");
                return;
            }
            // On the Windows player or editor, MPEG length comes from NAudioUtils using the same
            // callback. Every other case uses the WWW request below.
            if (AudioTypeUtils.GetAudioType(url) == AudioType.MPEG && (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor))
            {
                //mac暂时没发现接口可以读取mp3
                NAudioUtils.GetMp3Length(url, callback);
                return;
            }
            // This task is not stored in _loadingInfo, so Abort cannot cancel a length query.
            Task.CreateTask(RequestLength(url, callback), true);
        }

        private static IEnumerator RequestLength(string url, Action<string, float> callback)
        {
            var request = new WWW(new Uri(url).AbsoluteUri);
            yield return request;
            if (string.IsNullOrEmpty(request.error))
            {
                // The clip is decoded only to read its length. It is then destroyed immediately,
                // with asset destruction allowed.
                var clip = request.GetAudioClip(false, true);
                callback.Invoke(string.Empty, clip.length);
                Object.DestroyImmediate(clip, true);
            }
            else
            {
                callback.Invoke(request.error, 0);
            }
        }

        public void Abort(GameObject target)
        {
            if (!target || !_loadingInfo.ContainsKey(target))
                return;
            // The task is stopped first so RequestData can never reach its own callback. The
            // caller then gets the abort message with a null clip.
            _loadingInfo[target].Task?.Stop();
            _loadingInfo[target].Act?.Invoke("终止加载", null);

            _loadingInfo[target].Release();
            _loadingInfo.Remove(target);
            AudioPlayerLogHandler.LogInfo("终止加载");
        }

        public void Unload(GameObject target, bool allowDestroyingAssets = false)
        {
            Abort(target);
            var audio = target.GetComponent<AudioSource>();
            if (audio && audio.clip)
            {
                // The allowDestroyingAssets flag is passed through, so a clip that is a project
                // asset is destroyed only when the caller asks for it.
                Object.DestroyImmediate(audio.clip, allowDestroyingAssets);
            }
        }

        public void Load(GameObject target, string url, Action<string, object> callback)
        {
            if (!target || string.IsNullOrEmpty(url))
            {
                callback?.Invoke("音频控件已销毁或者路径不正确", null);
                AudioPlayerLogHandler.LogInfo("音频控件已销毁或者路径不正确");
            }
            // LoadData repeats the null and empty check, so invalid input ends after the callback
            // above with nothing queued.
            LoadData(target, url, callback);
        }

        private void LoadData(GameObject target, string url, Action<string, object> callback)
        {
            if (!target || string.IsNullOrEmpty(url))
                return;
            // Aborting first fires the earlier callback. It also keeps Dictionary.Add below from
            // throwing on a duplicate target.
            if (_loadingInfo.ContainsKey(target))
                Abort(target);
            var task = Task.CreateTask(RequestData(target, url), false);
            // The entry is registered before queuing, so RequestData finds it when it runs.
            _loadingInfo.Add(target, new LoaderTask(task, callback));
            LoaderQueue.Add(task);
        }

        private IEnumerator RequestData(GameObject target, string filePath)
        {
            // On Windows an MP3 is loaded from its converted WAV path.
            var path = CheckMp3ToWav(filePath);
            var request = new WWW(new Uri(path).AbsoluteUri);
            if (_loadingInfo.ContainsKey(target))
                _loadingInfo[target].Request = request;
            yield return request;
            AudioClip clip = null;
            if (request.isDone && string.IsNullOrEmpty(request.error))
            {
                clip = request.GetAudioClip(false, true);
            }

            //任务终止
            if (!_loadingInfo.ContainsKey(target))
                yield break;
            // On failure the clip stays null and the error is non-empty.
            _loadingInfo[target].Act?.Invoke(request.error, clip);
            _loadingInfo[target].Release();
            _loadingInfo.Remove(target);
        }

        private static string CheckMp3ToWav(string filePath)
        {
            if (AudioTypeUtils.GetAudioType(filePath) != AudioType.MPEG || (Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.WindowsEditor))
            {
                //mac暂时没发现接口可以读取mp3
                return filePath;
            }
            // For example, "C:/a/song.mp3" has the extension ".mp3" and becomes "C:/a/song.wav".
            // NAudioUtils then receives the WAV path and the source MP3 path.
            var toPath = filePath;
            var extension = System.IO.Path.GetExtension(toPath);
            if (extension != null)
                toPath = toPath.Replace(extension, ".wav");
            NAudioUtils.CreateWaveFromMp3(toPath, filePath);
            return toPath;
        }
    }
}
