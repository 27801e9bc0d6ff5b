/*
 * Contract for an audio item's stored settings: title and file, whether it keeps playing across
 * PPT switches, hiding, looping, start type, volume, a control timer and its local transform. Each
 * member is a plain get/set pair with no rules of its own.
 */
using UnityEngine;

namespace PriviZo.MediaComponent
{
    public interface IItemAudioData
    {
        /// <summary>
        /// 音频文件标题
        /// </summary>
        string FileTitle
        {
            get;
            set;
        }

        string AudioFile
        {
            get;
            set;
        }

        /// <summary>
        /// PPT间切换时，是否继续播放
        /// </summary>
        bool IsCrossPPTPlay
        {
            get;
            set;
        }

        bool IsHideWhenPlay
        {
            get;
            set;
        }

        bool IsLoop
        {
            get;
            set;
        }

        /// <summary>
        /// The named values of AudioStartType are click (0) and auto (1).
        /// </summary>
        AudioStartType StartType
        {
            get;
            set;
        }

        float Volume
        {
            get;
            set;
        }

        float ControlTimer
        {
            get;
            set;
        }

        /// <summary>
        /// 位置
        /// </summary>
        Vector3 LocalPosition
        {
            get;
            set;
        }

        /// <summary>
        /// 旋转
        /// </summary>
        Vector3 LocalRotation
        {
            get;
            set;
        }

        /// <summary>
        /// 缩放
        /// </summary>
        Vector3 LocalScale
        {
            get;
            set;
        }
    }
}
