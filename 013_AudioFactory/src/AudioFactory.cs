/*
 * Public entry point for building audio players. It first makes sure the bundle assets are loaded.
 * It then either instantiates the shared player prefab with a styled component attached, or wraps
 * an existing object in a proxy whose lifetime is tied to that object.
 */
using UnityEngine;

namespace AudioFactory
{
    public class AudioFactory : IAudioFactory
    {
        /// <summary>
        /// Cached across every factory instance after the first successful lookup. If the lookup
        /// finds no prefab, this throws and the lookup is retried on the next call.
        /// </summary>
        private static GameObject _prefab;
       
        private void Initialize()
        {
            ABLoader.Init();
        }

        /// <summary>
        /// 创建播放器
        /// </summary>
        /// <returns>播放器对象</returns>
        public AudioPlayerComponent Create()
        {
            Initialize();
            return Create(AudioPlayerStyle.Complex);
        }

        /// <summary>
        /// 创建播放器
        /// </summary>
        /// <param name="style">播放器样式</param>
        /// <returns>播放器对象</returns>
        public virtual AudioPlayerComponent Create(AudioPlayerStyle style)
        {
            Initialize();
            
            if (!_prefab)
            {
                _prefab = ABLoader.AudioPlayer;
                if (!_prefab)
                {
                    throw new System.Exception("Load Prefab Exception");
                }
            }

            var go = Object.Instantiate(_prefab);
            var audioPlayerComponent = go.AddComponent<AudioPlayerComponent>();

            // AddComponent on an active object runs Awake first, which creates the presenter that
            // the Style setter depends on.
            audioPlayerComponent.Style = style;

            return audioPlayerComponent;
        }

        /// <summary>
        /// 创建播放器元素代理
        /// </summary>
        /// <param name="audioSource">音频文件</param>
        /// <returns>播放器元素代理</returns>
        public virtual IAudioPlayerProxy Create(GameObject audioSource)
        {
            Initialize();

            // Reuses a disposer already on the object and releases its old proxy first. Repeated
            // calls therefore leave one live proxy per object, and that proxy is released when the
            // object is destroyed.
            var disposer = audioSource.GetComponent<AudioPlayerProxyDisposer>();
            if (disposer == null)
            {
                disposer = audioSource.AddComponent<AudioPlayerProxyDisposer>();
            }
            disposer.Release();
            var proxy = new AudioPlayerProxy(audioSource);
            disposer.Proxy = proxy;
            return proxy;
        }
    }
}
