using UnityEngine;

namespace AudioFactory
{
    /// <summary>
    /// 播放参数
    /// </summary>
    public class PlayParams
    {
        /// <summary>
        /// 本地路径
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// SDK Guid
        /// </summary>
        public string NdrGuid { get; set; }

        /// <summary>
        /// 是否循环
        /// </summary>
        public bool IsLoop = false;

        /// <summary>
        /// 是否自动播放
        /// </summary>
        public bool IsAutoPlay = false;

        /// <summary>
        /// 音量，以1f为基准向下衰减
        /// </summary>
        public float Volume = 1f;

        /// <summary>
        /// 指定播放时长
        /// </summary>
        public float Duration = 0f;

        /// <summary>
        /// 速度，正常为1f
        /// </summary>
        public float Speed = 1f;

        /// <summary>
        /// 是否是3D音效
        /// </summary>
        public bool Audio3D = false;

        /// <summary>
        /// 多普勒因子
        /// </summary>
        public float DopplerLevel = 1f;

        /// <summary>
        /// 扩散角度
        /// </summary>
        public float Spread = 0f;

        /// <summary>
        /// 声音衰减模式
        /// </summary>
        public AudioRolloffMode RolloffMode = AudioRolloffMode.Logarithmic;

        /// <summary>
        /// 在监听器与音频源的距离小于或等于此距离的前提下，获取音频源的最大音量。
        /// </summary>
        public float MinDistance = 1f;

        /// <summary>
        /// 在监听器与音频源的距离大于或等于此距离的前提下，获取音频源的最小音量。
        /// </summary>
        public float MaxDistance = 500f;
    }
}
