using System.Collections.Generic;
using AnimalEditor.Avatar;
using AnimalEditor.Common;
using UnityEngine;

namespace AnimalEditor.Avatar
{
    /// <summary>
    /// Per-clip AudioSource settings for one audio track: the clip, its delay, cut-in and cut-out
    /// points, fades, and standard AudioSource properties.
    /// </summary>
    internal class ClipAudioInfo
    {
        /// <summary>
        /// 剪辑名称
        /// </summary>
        public string name;
        /// <summary>
        /// 剪辑音频
        /// </summary>
        public AudioClip audioClip;
        /// <summary>
        /// 延迟时间
        /// </summary>
        public float delay;
        /// <summary>
        /// 裁剪入点
        /// </summary>
        public float cutIn;
        /// <summary>
        /// 裁剪出点
        /// </summary>
        public float cutOut;
        /// <summary>
        /// 淡入时间
        /// </summary>
        public float fadeIn;
        /// <summary>
        /// 淡出时间
        /// </summary>
        public float fadeOut;
        /// <summary>
        /// 静音
        /// </summary>
        public bool mute;
        /// <summary>
        /// 直通扬声器效果（不受音频效果器影响）
        /// </summary>
        public bool byPassEffects;
        /// <summary>
        /// 直通听者效果（不受听者效果器影响）
        /// </summary>
        public bool byPassListenerEffects;
        /// <summary>
        /// 直通混响区音效（不受混响区影响）
        /// </summary>
        public bool byPassReverbZones;
        /// <summary>
        /// 自动播放
        /// </summary>
        public bool playOnAwake;
        /// <summary>
        /// 循环
        /// </summary>
        public bool loop;
        /// <summary>
        /// 优先级
        /// </summary>
        public int priority;
        /// <summary>
        /// 音量
        /// </summary>
        public float volume;
        /// <summary>
        /// 音调
        /// </summary>
        public float pitch;
        /// <summary>
        /// 立体声均衡
        /// </summary>
        public float stereoPan;
        /// <summary>
        /// 空间音效是否是3D
        /// </summary>
        public float spatialBlend;
        /// <summary>
        /// 混响区段大小
        /// </summary>
        public float reverbZoneMix;
        /// <summary>
        /// 多普勒效果大小
        /// </summary>
        public float dopplerLevel;
        /// <summary>
        /// 音源散播角度
        /// </summary>
        public float spread;
        /// <summary>
        /// 音效衰减方式
        /// </summary>
        public AudioRolloffMode volumeRolloff;
        /// <summary>
        /// 最小距离
        /// </summary>
        public float minDistance;
        /// <summary>
        /// 最大距离
        /// </summary>
        public float maxDistance;
    }

    /// <summary>
    /// One audio layer of an animation clip; the layer count sets how many extra AudioSources the
    /// controller adds.
    /// </summary>
    internal class ClipAudioLayerInfo
    {
        public List<ClipAudioInfo> audioInfos = new List<ClipAudioInfo>();
    }
}
