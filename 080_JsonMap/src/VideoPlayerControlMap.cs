/*
 * Fills an existing VideoPlayerControl from a JSON object. The top and bottom bars are images, the
 * title and the three time texts are UnityText parts, and seven buttons go through UnityButtonMap.
 * The progress and volume parts use their own maps, which in turn reach the slider and toggle
 * maps. After all nested parts are filled in place, the video asset, source type and path are set.
 * The player's OnDeserialized runs last, after every nested post-load step.
 */
using Autofac;
using Common;
using Common._3dpControl;
using System;
using VideoPlayerControl;
using SimpleJSON;

namespace JsonMap
{
    [Register(typeof(IMap), typeof(VideoPlayerControl.VideoPlayerControl))]
    public class VideoPlayerControlMap : ControlMap
    {
        #region Define json key

        public const string TopControl = "TopControl"; // 顶部部件

        public const string BottomControl = "BottomControl"; // 底部部件

        public const string TitleControl = "TitleControl"; // 标题

        public const string CurrTimeControl = "CurrTimeControl"; // 当前时间

        public const string SepControl = "SepControl"; // 时间分隔符

        public const string TotalTimeControl = "TotalTimeControl"; // 最大时间

        public const string BtnCloseControl = "BtnCloseControl"; // 关闭按钮

        public const string BtnPlayMidControl = "BtnPlayMidControl"; // 中间播放按钮

        public const string BtnPlayControl = "BtnPlayControl"; // 播放按钮

        public const string BtnPauseControl = "BtnPauseControl"; // 暂停按钮

        public const string BtnNextControl = "BtnNextControl"; // 下一个

        public const string BtnFullScreenControl = "BtnFullScreenControl"; // 进入全屏按钮

        public const string BtnExitFullScreenControl = "BtnExitFullScreenControl"; // 退出全屏按钮

        public const string ProgressControl = "ProgressControl"; // 进度条控制

        public const string VolumeControl = "VolumeControl"; // 音量控制

        public const string VideoResource = "VideoResource"; // 视频资源

        public const string VideoSourceType = "VideoSourceType"; // 视频类型

        public const string Path = "Path"; // 路径

        #endregion

        #region Implement  IMap

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="jsonNode"></param>
        /// <returns></returns>
        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);
            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            // Any target other than a VideoPlayerControl becomes null here, so a caller must match
            // the type whenever the JSON has any key below.
            VideoPlayerControl.VideoPlayerControl videoPlayerControl = obj as VideoPlayerControl.VideoPlayerControl;
            JSONObject jsonObject = (JSONObject)jsonNode;

            if (jsonObject.HasKey(TopControl))
            {
                // The top and bottom bars are plain images, so their nodes take UnityImageMap
                // keys.
                new UnityImageMap().PopulateObject(videoPlayerControl.TopControl, jsonObject[TopControl]);
            }

            if (jsonObject.HasKey(BottomControl))
            {
                new UnityImageMap().PopulateObject(videoPlayerControl.BottomControl, jsonObject[BottomControl]);
            }

            if (jsonObject.HasKey(TitleControl))
            {
                new UnityTextMap().PopulateObject(videoPlayerControl.TitleControl, jsonObject[TitleControl]);
            }

            if (jsonObject.HasKey(CurrTimeControl))
            {
                // Current time, separator and total time use the same text keys as the title, so
                // each can be styled on its own.
                new UnityTextMap().PopulateObject(videoPlayerControl.CurrTimeControl, jsonObject[CurrTimeControl]);
            }

            if (jsonObject.HasKey(SepControl))
            {
                new UnityTextMap().PopulateObject(videoPlayerControl.SepControl, jsonObject[SepControl]);
            }

            if (jsonObject.HasKey(TotalTimeControl))
            {
                new UnityTextMap().PopulateObject(videoPlayerControl.TotalTimeControl, jsonObject[TotalTimeControl]);
            }

            if (jsonObject.HasKey(BtnCloseControl))
            {
                // Each button is a separate entry. Styling only the pause button needs just
                // {"BtnPauseControl": {...}} and leaves the other six as they were.
                new UnityButtonMap().PopulateObject(videoPlayerControl.BtnCloseControl, jsonObject[BtnCloseControl]);
            }

            if (jsonObject.HasKey(BtnPlayMidControl))
            {
                new UnityButtonMap().PopulateObject(videoPlayerControl.BtnPlayMidControl, jsonObject[BtnPlayMidControl]);
            }

            if (jsonObject.HasKey(BtnPlayControl))
            {
                new UnityButtonMap().PopulateObject(videoPlayerControl.BtnPlayControl, jsonObject[BtnPlayControl]);
            }

            if (jsonObject.HasKey(BtnPauseControl))
            {
                new UnityButtonMap().PopulateObject(videoPlayerControl.BtnPauseControl, jsonObject[BtnPauseControl]);
            }

            if (jsonObject.HasKey(BtnNextControl))
            {
                new UnityButtonMap().PopulateObject(videoPlayerControl.BtnNextControl, jsonObject[BtnNextControl]);
            }

            if (jsonObject.HasKey(BtnFullScreenControl))
            {
                new UnityButtonMap().PopulateObject(videoPlayerControl.BtnFullScreenControl, jsonObject[BtnFullScreenControl]);
            }

            if (jsonObject.HasKey(BtnExitFullScreenControl))
            {
                new UnityButtonMap().PopulateObject(videoPlayerControl.BtnExitFullScreenControl, jsonObject[BtnExitFullScreenControl]);
            }

            if (jsonObject.HasKey(ProgressControl))
            {
                // The progress bar uses PlayProgressControlMap, the same map VoiceRecordControlMap
                // applies to its mic slider.
                new PlayProgressControlMap().PopulateObject(videoPlayerControl.ProgressControl, jsonObject[ProgressControl]);
            }

            if (jsonObject.HasKey(VolumeControl))
            {
                // Inside this class the bare name VolumeControl refers to the string constant, not
                // the VolumeControl namespace, so it works as the key here.
                new VolumeControlMap().PopulateObject(videoPlayerControl.VolumeControl, jsonObject[VolumeControl]);
            }

            if (jsonObject.HasKey(VideoResource))
            {
                // The video asset is filled in place by AssetVedioMap, before the source type and
                // path are read.
                new AssetVedioMap().PopulateObject(videoPlayerControl.VideoResource, jsonObject[VideoResource]);
            }

            if (jsonObject.HasKey(VideoSourceType))
            {
                // The enum type needs its VideoPlayerControl qualifier because the key constant
                // VideoSourceType in this class hides the bare name. The JSON string must name one
                // of its members exactly.
                videoPlayerControl.VideoSourceType = (VideoPlayerControl.VideoSourceType)Enum.Parse(typeof(VideoPlayerControl.VideoSourceType), jsonObject[VideoSourceType].Value);
            }

            if (jsonObject.HasKey(Path))
            {
                // Path is stored as the raw JSON string, with no check of its form.
                videoPlayerControl.Path = jsonObject[Path].Value;
            }
            Control component = obj as Control;
            if(component != null
                && !component.Is3dpControl)
                component.OnDeserialized();
            return obj;
        }

        #endregion
    }
}
