/*
 * Skins a video player by handing parts of one skin definition to the child objects' own skin
 * suites. The top and bottom areas share a single image skin built from TopBg. Each of the seven
 * buttons gets a button skin, and the progress bar and volume control get their own skin types.
 * Every image and button suite inherits this suite's DefaultIdentifier.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Autofac;
using NAssetsDatabase;
using Common;
using UICommon;

namespace VideoPlayerControl
{
    [Register(typeof(UICommon._3dpControl.SkinSuiteBase), typeof(VideoPlayerControl))]
    public class VideoPlayerSkinSuite : UICommon._3dpControl.SkinSuiteBase
    {
        public override string DefaultIdentifier { get; set; } = "de1c08e0-29e3-46e5-b9ed-760c0659ca45";
        /// <summary>
        /// Holds the asset names that OnApply reads; changing a name here changes which asset the
        /// matching part receives.
        /// </summary>
        public MeldeLor.UI.VideoPlayerSkinDefine Define = new global::MeldeLor.UI.VideoPlayerSkinDefine();

        protected override void OnApply(GameObject target)
        {
            // Clears the base class's messageString before the parts are registered.
            messageString = string.Empty;
            MeldeLor.UI.VideoPlayer ctl = target.GetComponent<MeldeLor.UI.VideoPlayer>();
            // Both area objects are registered with one suite instance, so they receive the same
            // TopBg background.
            RegisterAsSkin(new GameObject[] { ctl.TopArea.gameObject, ctl.BottomArea.gameObject }, new UnityImage.UnityImageSkinSuite() { DefaultIdentifier = this.DefaultIdentifier, AssetName = Define.TopBg });
            // For each button, Normal and Disable take the normal asset while Pressed and
            // Highlight take the highlight asset; the close button is the one case with separate
            // Pressed and Highlight assets.
            var btnDefine = new global::MeldeLor.UI.ButtonSkinDefine();
            btnDefine.Normal = Define.BigPlayBtnNormal;
            btnDefine.Pressed = Define.BigPlayBtnHighlight;
            btnDefine.Highlight = Define.BigPlayBtnHighlight;
            btnDefine.Disable = Define.BigPlayBtnNormal;
            RegisterAsSkin(ctl.BtnPlayMid.gameObject, new UnityButton.UnityButtonSkinSuite() { DefaultIdentifier = this.DefaultIdentifier, ButtonSkinDefine = btnDefine });
            btnDefine.Normal = Define.PlayBtnNormal;
            btnDefine.Pressed = Define.PlayBtnHighlight;
            btnDefine.Highlight = Define.PlayBtnHighlight;
            btnDefine.Disable = Define.PlayBtnNormal;
            RegisterAsSkin(ctl.BtnPlay.gameObject, new UnityButton.UnityButtonSkinSuite() { DefaultIdentifier = this.DefaultIdentifier, ButtonSkinDefine = btnDefine });
            btnDefine.Normal = Define.PauseBtnNormal;
            btnDefine.Pressed = Define.PauseBtnHighlight;
            btnDefine.Highlight = Define.PauseBtnHighlight;
            btnDefine.Disable = Define.PauseBtnNormal;
            RegisterAsSkin(ctl.BtnPause.gameObject, new UnityButton.UnityButtonSkinSuite() { DefaultIdentifier = this.DefaultIdentifier, ButtonSkinDefine = btnDefine });
            btnDefine.Normal = Define.NextBtnNormal;
            btnDefine.Pressed = Define.NextBtnHighlight;
            btnDefine.Highlight = Define.NextBtnHighlight;
            btnDefine.Disable = Define.NextBtnNormal;
            RegisterAsSkin(ctl.BtnNext.gameObject, new UnityButton.UnityButtonSkinSuite() { DefaultIdentifier = this.DefaultIdentifier, ButtonSkinDefine = btnDefine });
            btnDefine.Normal = Define.BtnCloseNormal;
            btnDefine.Pressed = Define.BtnClosePressed;
            btnDefine.Highlight = Define.BtnCloseHighlight;
            btnDefine.Disable = Define.BtnCloseNormal;
            RegisterAsSkin(ctl.BtnClose.gameObject, new UnityButton.UnityButtonSkinSuite() { DefaultIdentifier = this.DefaultIdentifier, ButtonSkinDefine = btnDefine });
            btnDefine.Normal = Define.FullScreenBtnNormal;
            btnDefine.Pressed = Define.FullScreenBtnHighlight;
            btnDefine.Highlight = Define.FullScreenBtnHighlight;
            btnDefine.Disable = Define.FullScreenBtnNormal;
            RegisterAsSkin(ctl.BtnFullScreen.gameObject, new UnityButton.UnityButtonSkinSuite() { DefaultIdentifier = this.DefaultIdentifier, ButtonSkinDefine = btnDefine });
            // The exit full-screen button takes the LiteScreen assets.
            btnDefine.Normal = Define.LiteScreenBtnNormal;
            btnDefine.Pressed = Define.LiteScreenBtnHighlight;
            btnDefine.Highlight = Define.LiteScreenBtnHighlight;
            btnDefine.Disable = Define.LiteScreenBtnNormal;
            RegisterAsSkin(ctl.BtnExitFullScreen.gameObject, new UnityButton.UnityButtonSkinSuite() { DefaultIdentifier = this.DefaultIdentifier, ButtonSkinDefine = btnDefine });
            // The progress and volume suites are created without DefaultIdentifier or asset names
            // from this suite.
            RegisterAsSkin(ctl.PlayProgress.gameObject, new PlayProgressControl.PlayProgressSkin());
            RegisterAsSkin(ctl.VolumeComponent.gameObject, new VolumeControl.VolumeControlSkin());
        }
    }
}
