using System;
using UnityEngine;
using System.Xml.Serialization;

namespace AnimalEditor.Common
{
    /// <summary>
    /// 音频信息配置
    /// </summary>
    [Serializable]
    public class AudioInfo
    {
        /// <summary>
        /// 音频类型名
        /// </summary>
        [XmlAttribute(AttributeName = "Name")]
        public string Name;

        /// <summary>
        /// 音频guid
        /// </summary>
        [XmlAttribute(AttributeName = "Guid")]
        [Guid]
        public string Guid;

        /// <summary>
        /// 音频播放延时时间，单位为秒
        /// </summary>
        [XmlAttribute(AttributeName = "Delay")]
        public float Delay;

        /// <summary>
        /// 音频片元截取开始时间，单位为秒
        /// </summary>
        [XmlAttribute(AttributeName = "CutIn")]
        public float CutIn;

        /// <summary>
        /// 音频片元截取远结束时间，单位为秒
        /// </summary>
        [XmlAttribute(AttributeName = "CutOut")]
        public float CutOut;

        /// <summary>
        /// 淡入时间，单位为秒
        /// </summary>
        [XmlAttribute(AttributeName = "FadeIn")]
        public float FadeIn;

        /// <summary>
        /// 淡出时间，单位为秒
        /// </summary>
        [XmlAttribute(AttributeName = "FadeOut")]
        public float FadeOut;

        /// <summary>
        /// 音量
        /// </summary>
        [XmlAttribute(AttributeName = "Volume")]
        public float Volume = 1f;

        /// <summary>
        /// 音调
        /// </summary>
        [XmlAttribute(AttributeName = "Pitch")]
        public float Pitch = 1f;

        /// <summary>
        /// 是否静音
        /// </summary>
        [XmlAttribute(AttributeName = "Mute")]
        public bool Mute;

        /// <summary>
        /// 是否自动播放
        /// </summary>
        [XmlAttribute(AttributeName = "PlayOnAwake")]
        public bool PlayOnAwake = true;

        /// <summary>
        /// 是否忽略音频效果
        /// </summary>
        [XmlAttribute(AttributeName = "BypassEffects")]
        public bool ByPassEffects;

        /// <summary>
        /// 是否忽略listener音频效果
        /// </summary>
        [XmlAttribute(AttributeName = "BypassListenerEffects")]
        public bool ByPassListenerEffects;

        /// <summary>
        /// 是否忽略混响效果
        /// </summary>
        [XmlAttribute(AttributeName = "BypassReverbZones")]
        public bool ByPassReverbZones;

        /// <summary>
        /// 是否循环
        /// </summary>
        [XmlAttribute(AttributeName = "Loop")]
        public bool Loop;

        /// <summary>
        /// 立体声分离比例
        /// </summary>
        [XmlAttribute(AttributeName = "StereoPan")]
        public float StereoPan;

        /// <summary>
        /// 空间混合度
        /// </summary>
        [XmlAttribute(AttributeName = "SpatialBlend")]
        public float SpatialBlend;

        /// <summary>
        /// 扩散限制
        /// </summary>
        [XmlAttribute(AttributeName = "Spread")]
        public float Spread;

        /// <summary>
        /// 音量衰减类型
        /// </summary>
        [XmlAttribute(AttributeName = "VolumeRolloff")]
        public AudioRolloffMode VolumeRolloff;

        /// <summary>
        /// 混响区域影响力比例
        /// </summary>
        [XmlAttribute(AttributeName = "ReverbZoneMix")]
        public float ReverbZoneMix = 1f;

        /// <summary>
        /// 多普勒影响
        /// </summary>
        [XmlAttribute(AttributeName = "DopplerLevel")]
        public float DopplerLevel = 1f;

        /// <summary>
        /// 最小衰减距离
        /// </summary>
        [XmlAttribute(AttributeName = "MinDistance")]
        public float MinDistance = 1f;

        /// <summary>
        /// 最大衰减距离
        /// </summary>
        [XmlAttribute(AttributeName = "MaxDistance")]
        public float MaxDistance = 500f;

        /// <summary>
        /// 优先级
        /// </summary>
        [XmlAttribute(AttributeName = "Priority")]
        public int Priority = 128;
    }

    /// <summary>
    /// 动物音频特定动作信息配置
    /// </summary>
    [Serializable]
    public class AudioLayerInfo
    {
        /// <summary>
        /// 音频信息集
        /// </summary>
        [XmlArray(ElementName = "AudioInfos")]
        [XmlArrayItem("AudioInfo")]
        public AudioInfo[] AudioClipInfos;
    }
}
