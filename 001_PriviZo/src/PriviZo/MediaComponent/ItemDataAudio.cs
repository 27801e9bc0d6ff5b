/*
 * Holds the stored settings for one audio item: playback flags, start type, volume, a control
 * timer, title and file path, with defaults set in the constructor. Public fields carry the
 * values, and matching properties expose them through IItemAudioData. AudioFile reuses the base
 * AbsolutePath instead of a field of its own.
 */
using UnityEngine;
using PriviZo.DataProvider.BaseData;
namespace PriviZo.MediaComponent
{
    /// <summary>
    /// 音频标签数据
    /// </summary>
    public class ItemDataAudio : BaseData,IItemAudioData
    {
        public bool isCrossPPTPlay;

        public bool isHideWhenPlay;

        public bool isLoop;

        public string fileTitle = string.Empty;

        public AudioStartType startType = AudioStartType.click;

        public float volume = 10f;
        public float controlTimer = 0f;

        /// <summary>
        /// New items start at the origin with no rotation, unit scale and a 232 by 232 size.
        /// </summary>
        public ItemDataAudio()
        {
            LocalPosition = Vector3.zero;
            LocalRotation = Vector3.zero;
            LocalScale = Vector3.one;
            Width = 232f;
            Height = 232f;
        }

        /// <summary>
        /// These new members hide the base ones and forward to them, so reads and writes through
        /// either type share the base's storage.
        /// </summary>
        public new Vector3 LocalPosition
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

        public new Vector3 LocalRotation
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

        public new Vector3 LocalScale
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

        public bool IsCrossPPTPlay
        {
            get
            {
                return isCrossPPTPlay;
            }

            set
            {
                isCrossPPTPlay = value;
            }
        }

        public bool IsHideWhenPlay
        {
            get
            {
                return isHideWhenPlay;
            }

            set
            {
                isHideWhenPlay = value;
            }
        }

        public bool IsLoop
        {
            get
            {
                return isLoop;
            }

            set
            {
                isLoop = value;
            }
        }

        public AudioStartType StartType
        {
            get
            {
                return startType;
            }

            set
            {
                startType = value;
            }
        }

        public float Volume
        {
            get
            {
                return volume;
            }

            set
            {
                volume = value;
            }
        }

        public float ControlTimer
        {
            get
            {
                return controlTimer;
            }

            set
            {
                controlTimer = value;
            }
        }

        /// <summary>
        /// There is no separate field; the path lives in the base class's AbsolutePath.
        /// </summary>
        public string AudioFile
        {
            get
            {
                return AbsolutePath;
            }
            set
            {
                AbsolutePath = value;
            }
        }

        public string FileTitle
        {
            get
            {
                return fileTitle;
            }
            set
            {
                fileTitle = value;
            }
        }

        /// <summary>
        /// Both adapt hooks only defer to the base implementation and add no conversion for this
        /// class's own fields.
        /// </summary>
        public override void BackwardAdapt()
        {
            base.BackwardAdapt();
        }

        public override void ForwardAdapt()
        {
            base.ForwardAdapt();
        }
    }

}
