/*
 * Holds one video item's settings on top of BaseData and exposes them through IItemVideoData. The
 * path, size and transform properties forward to BaseData members, so they share storage with any
 * code that uses the base class. The play settings live in public fields of this class, which
 * explicit interface properties read and write. A new instance starts at the origin with no
 * rotation and unit scale, click-to-play, first frame shown, in-scene mode, looping off and volume
 * 5.
 */
using PriviZo.DataProvider;
using PriviZo.DataProvider.BaseData;
using UnityEngine;

#pragma warning disable 1591

namespace PriviZo.MediaComponent
{
    /// <summary>
    /// Item数据
    /// </summary>
    public class ItemDataVideo : BaseData, IItemVideoData
    {
        /// <summary>
        /// These play settings are fields, and a field cannot implement an interface property, so
        /// each one is wrapped by an explicit IItemVideoData property below that reads and writes
        /// the same field.
        /// </summary>
        public PLAYING_SETTING StartSetting = PLAYING_SETTING.CLICK_TO_PLAY;
        public MEDIA_MODE MediaMode = MEDIA_MODE.STOP_FIRSTFRAME;
        /// <summary>
        /// Stored as int to match IItemVideoData; the default is (int)PLAYING_MODE.IN_GAME, which
        /// is 1.
        /// </summary>
        public int FullScreenMode = (int)PLAYING_MODE.IN_GAME;
        public bool bLoop = false;
        public bool IsSwitchEffect = true;
        public bool bCtrlsHide = false;
        public bool bRewindAfterEnding = true;
        /// <summary>
        /// Default volume 5; no range is checked when it is set through either the field or Volumn.
        /// </summary>
        public float volumn = 5;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ItemDataVideo():base()
        {
            // Runs after the BaseData constructor, so these values replace any transform values
            // that constructor set.
            LocalPosition = Vector3.zero;
            LocalRotation = Vector3.zero;
            LocalScale = Vector3.one;
        }

        /// <summary>
        /// 视频文件完整路径
        /// </summary>
        public string VideoPath
        {
            get
            {
                // The path is kept in BaseData.AbsolutePath, so setting VideoPath changes it for
                // every reader of that property.
                return AbsolutePath;
            }

            set
            {
                AbsolutePath = value;
            }
        }

        /// <summary>
        /// Each accessor goes straight to the BaseData member, so reading through this class or
        /// through BaseData gives the same value; the same holds for Height and the transform
        /// properties.
        /// </summary>
        public float Width
        {
            get
            {
                return base.Width;
            }

            set
            {
               base.Width = value;
            }
        }

        public float Height
        {
            get
            {
                return base.Height;
            }

            set
            {
               base.Height = value;
            }
        }

        public Vector3 LocalPosition
        {
            get
            {
                return base.LocalPosition;
            }

            set
            {
               base.LocalPosition = value;
            }
        }

        public Vector3 LocalRotation
        {
            get
            {
                return base.LocalRotation;
            }

            set
            {
               base.LocalRotation = value;
            }
        }

        public Vector3 LocalScale
        {
            get
            {
                return base.LocalScale;
            }

            set
            {
               base.LocalScale = value;
            }
        }
        #region 自动实现属性
        /// <summary>
        /// 播放开始方式
        /// </summary>
        PLAYING_SETTING IItemVideoData.StartSetting
        {
           get
           {
               return StartSetting;
           }
           set
           {
               StartSetting = value;
           }
        }


        /// <summary>
        /// 播放模式
        /// </summary>
        MEDIA_MODE IItemVideoData.MediaMode
        {
           get
           {
               return MediaMode;
           }
           set
           {
               MediaMode = value;
           }
        }
        
        int IItemVideoData.FullScreenMode
        {
           get
           {
               return FullScreenMode;
           }
           set
           {
               FullScreenMode = value;
           }
        }
        
        bool IItemVideoData.BLoop
        {
           get
           {
               return bLoop;
           }
           set
           {
               bLoop = value;
           }
        }
        
        bool IItemVideoData.IsSwitchEffect
        {
           get
           {
               return IsSwitchEffect;
           }
           set
           {
               IsSwitchEffect = value;
           }
        }

        bool IItemVideoData.BCtrlsHide
        {
           get
           {
               return bCtrlsHide;
           }
           set
           {
               bCtrlsHide = value;
           }
        }

        /// <summary>
        /// 视频结束后是否要自动回到第一帧（false则不再回到第一帧）
        /// </summary>
        bool IItemVideoData.BRewindAfterEnding
        {
           get
           {
               return bRewindAfterEnding;
           }
           set
           {
               bRewindAfterEnding = value;
           }
        }

        /// <summary>
        /// 音量
        /// </summary>
        float IItemVideoData.Volumn
        {
           get
           {
               return volumn;
           }
           set
           {
               volumn = value;
           }
        }
        #endregion

        /// <summary>
        /// Only passes on to BaseData's version; ItemDataVideo adds no steps of its own in either
        /// direction.
        /// </summary>
        public override void ForwardAdapt()
        {
            base.ForwardAdapt();
        }

        public override void BackwardAdapt()
        {
            base.BackwardAdapt();
        }
    }
}
