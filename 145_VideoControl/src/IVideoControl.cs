using Common._3dpControl;
using System;
using UnityEngine.Events;
using UnityEngine;

namespace VideoControl
{
    /// <summary>
    /// 视音频
    /// </summary>
    public interface IVideoControl : IControl
    {
        /// <summary>
        /// 初始化完成时触发
        /// </summary>
        UnityEvent OnInitialized { get; }

        /// <summary>
        /// 加载失败
        /// </summary>
        UnityEvent<Exception> OnInitializeFailed { get; }

        /// <summary>
        /// 播放结束时
        /// </summary>
        UnityEvent OnPlayEnd { get; }

        /// <summary>
        /// 是否可用
        /// </summary>
        bool Initialized { get; }

        /// <summary>
        /// 播放地址
        /// </summary>
        string Url { get; set; }

        /// <summary>
        /// 是否Awake时自动加?
        /// </summary>
        bool LoadOnAwake { get; set; }

        /// <summary>
        /// 是否加载后自动播?
        /// </summary>
        bool PlayOnLoaded { get; set; }
        /// <summary>
        /// 是否循环播放
        /// </summary>
        bool Loop { get; set; }

        /// <summary>
        /// 播放速度倍率
        /// 1.0f=1倍播放速度(标准,0.0000001f~4f)
        /// </summary>
        float PlaybackSpeed { get; set; }

        /// <summary>
        /// 当前播放时间
        /// </summary>
        float PlayTimeS { get; }

        /// <summary>
        /// 音频音量
        /// </summary>
        float Volume { get; set; }

        /// <summary>
        /// 加载
        /// </summary>
        void Load(string filePath);

        /// <summary>
        /// 卸载
        /// </summary>
        void UnLoad();

        /// <summary>
        /// 播放
        /// </summary>
        void Play();

        /// <summary>
        /// 暂停
        /// </summary>
        void Pause();

        /// <summary>
        /// 跳转
        /// </summary>
        void Seek(float timeMs);

        /// <summary>
        /// 停止播放
        /// </summary>
        void Stop();
        
        /// <summary>
        /// 视音频颜色
        /// </summary>
        Color Color { get; set; }

        /// <summary>
        /// 设置最大窗口
        /// </summary>
        void SetMaxWindow();

        /// <summary>
        /// 设置原始窗口
        /// </summary>
        void SetOriginWindow();
    }
}
