using UnityEngine;
using System;
using OBMENEX;

namespace PanoramaFactory
{
    // 媒体类型
    public enum MEDIA_TYPE
    {
        /// <summary>
        /// Values are spaced by ten, except the CEF_ kinds packed into 70 to 74; only UNSUPPORT is
        /// 0, the default of an unset field.
        /// </summary>
        UNSUPPORT = 0,
        PICTURE = 10,
        VIDEO = 20,
        ROAM = 30,
        PPT3D = 40,
        LAB = 50,
        MODEL = 60,

        CEF_WEB_URL = 70,
        CEF_FLASH = 71,
        CEF_SUBJECT_TOOL = 72,
        CEF_NEW_WORD_CARD = 73,
        CEF_TEST_EXERCISES = 74,

        LANBETEC = 80,
        KTV = 90,
        VIDEO_LIST = 100, // 101's video list: the videos in a folder

        // The names 101's panorama controls compare the pipe's media type with.
        VIDEO_PANO = VIDEO,
        SKYBOX = PICTURE,
    }

    // 媒体播放模式
    public enum MEDIA_PLAY_MODE
    {
        None = 0,           // 无模式
        Normal = 1,         // 普通
        VR = 2,             // VR影院
    }

    // 媒体显示模式
    public enum MEDIA_LAYOUT_TYPE
    {
        NORMAL = 1,                     // 普通
        LIGUANG = 2,                    // 裸眼3D
        LEFT_RIGHT = 3,                 // VR左右
        TOP_BOTTOM = 4,                 // VR上下
        PLANE = 19,                     // 平面图
    }

    /// <summary>
    /// Every member is set-only, so a pipe receives values but never returns them; State and
    /// mediaType take plain ints, so enum values must be cast.
    /// </summary>
    public interface IPanoramaInfoPipe
    {
        // 加载状态
        int State { set; }

        // 进度
        float Precent { set; }

        // 声音
        int Volume { set; }

        // 声道
        int Track { set; }

        // 声音总开关
        bool SoundSwitch { set; }

        // 媒体时长
        long Length { set; }

        // 媒体名字
        string mediaName { set; }

        // 媒体类型
        int mediaType { set; }
    }

    public enum INFOTYPE
    {
        Precent = 0,      // 进度
        Buffer = 1,       // 缓冲
        Volume = 2,       // 声音
        State = 3,        // 状态
        SoundSwitch = 4,  // 声道开关
        Length = 5,       // 弹出媒体长度  拖动出事化
        Time = 6,         // 弹出媒体当前长度 拖动初始化
        Track = 7,        // 声道 
    }

    public enum jsontype
    {
        Value_Number, Value_String, Array, Object
    };
}
