/*
 * Holds sprite names for the voice record skin as public fields with defaults that can be
 * overwritten per instance. There is one group per button (Cancel, Play, Record, Confirm, Save)
 * with normal, highlighted, pressed and disabled states, plus an icon and a playback line sprite.
 */
namespace MeldeLor.UI
{
    /// <summary>
    /// Sprite names of the voice record skin set.
    /// </summary>
    public class VoiceRecordSkinDefine
    {
        public string Cancel_Normal = "语音输入_按钮_删除_normal";
        public string Cancel_Highlighted = "语音输入_按钮_删除_highlighted";
        public string Cancel_Presee = "语音输入_按钮_删除_pressed";
        public string Cancel_Disable = "语音输入_按钮_删除_disabled";
        public string Play_Normal = "语音输入_按钮_播放_normal";
        /// <summary>
        /// Play_Press names a _normal sprite of another image, not a _pressed one, so the play
        /// button's pressed look is that image's normal state.
        /// </summary>
        public string Play_Press = "语音输入_按钮_暂停_normal";
        public string Play_Hightlighted = "语音输入_按钮_播放_highlighted";
        public string Play_Disable = "语音输入_按钮_播放_disabled";
        public string Record_Normal = "语音输入_按钮_录音_normal";
        public string Record_Hightlighted = "语音输入_按钮_录音_highlighted";
        public string Record_Press = "语音输入_按钮_录音_pressed";
        public string Record_Disable = "语音输入_按钮_录音_disabled";
        public string Confirm_Normal = "语音输入_按钮_确定_normal";
        public string Confirm_Hightlighted = "语音输入_按钮_确定_highlighted";
        public string Confirm_Press = "语音输入_按钮_确定_pressed";
        public string Confirm_Disable = "语音输入_按钮_确定_disabled";
        public string Save_Noraml = "语音输入_按钮_保存_normal";
        public string Save_Hightlighted = "语音输入_按钮_保存_highlighted";
        public string Save_Press = "语音输入_按钮_保存_pressed";
        public string Save_Disable = "语音输入_按钮_保存_disabled";
        /// <summary>
        /// Icon and RedLine_Normal have a single sprite each, with no state variants.
        /// </summary>
        public string Icon = "图标_麦克风_纯色";
        public string RedLine_Normal = "语音输入_面板_播放线";
    }
}
