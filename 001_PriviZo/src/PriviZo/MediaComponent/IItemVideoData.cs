/*
 * Enums and the settings contract for a video item: player state, how playback starts or ends,
 * which frame is shown when stopped, and edit versus play module state. ItemDataVideo implements
 * the interface, mapping each member to its own field or to BaseData storage.
 */
using SmashPlayer;

using UnityEngine;

namespace PriviZo.MediaComponent
{
    /// <summary>
    /// psPlaying is 0 and the next two follow it, so psPause is 1 and psEnd is 2.
    /// </summary>
    public enum PlayerState
    {
        psPlaying = 0,
        psPause,
        psEnd
    }

    /// <summary>
    /// Four start and end behaviours numbered 0 to 3; ItemDataVideo defaults to CLICK_TO_PLAY (0).
    /// </summary>
    public enum PLAYING_SETTING
    {
        CLICK_TO_PLAY = 0,
        AUTO_PLAY = 1,
        CLICK_TO_END = 2,
        END_STOP = 3
    }

    /// <summary>
    /// No explicit values, so STOP_FIRSTFRAME is 0, PLAY_WITHOUTAUDIO 1 and STOP_ENDFRAME 2;
    /// ItemDataVideo defaults to STOP_FIRSTFRAME.
    /// </summary>
    public enum MEDIA_MODE
    {
        STOP_FIRSTFRAME,
        PLAY_WITHOUTAUDIO,
        STOP_ENDFRAME
    }

    public interface IItemVideoData
    {
        string VideoPath
        {
            get; set;
        }

        PLAYING_SETTING StartSetting
        {
            get;
            set;
        }

        MEDIA_MODE MediaMode
        {
            get;
            set;
        }

        /// <summary>
        /// 全屏模式
        /// </summary>
        int FullScreenMode
        {
            get;
            set;
        }

        bool BLoop
        {
            get;
            set;
        }

        bool IsSwitchEffect
        {
            get;
            set;
        }

        bool BCtrlsHide
        {
            get;
            set;
        }

        bool BRewindAfterEnding
        {
            get;
            set;
        }

        /// <summary>
        /// 音量
        /// </summary>
        float Volumn
        {
            get;
            set;
        }

        /// <summary>
        /// 宽度
        /// </summary>
        float Width
        {
            get;
            set;
        }

        /// <summary>
        /// 高度
        /// </summary>
        float Height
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

    public enum MediaModuleState
    {
        Edit,
        Play
    }

}
