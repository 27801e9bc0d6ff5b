/*
 * Skins an AudioPlayer hierarchy by building a skin suite for each part from the asset names in
 * Define and registering it on that part's GameObject. Some suite instances are shared: each
 * background suite serves two parts, and one volume suite serves both volume buttons. Each child
 * suite copies DefaultIdentifier at the moment OnApply runs.
 */
using Autofac;
using MeldeLor.UI;
using PlayProgressControl;
using UICommon._3dpControl;
using UnityButton;
using UnityEngine;
using UnityImage;
using VolumeControl;

namespace AudioPlayerControl
{
    [Autofac.Register(typeof(SkinSuiteBase), typeof(AudioPlayerControl))]
    public class AudioPlayerSkinSuite : SkinSuiteBase
    {
        public override string DefaultIdentifier { get; set; } = "ce77abf7-fed3-4275-8544-61f63fbc8355";

        /// <summary>
        /// Its asset names are copied into new suites during OnApply, so changing Define afterwards
        /// does not reach suites that are already registered.
        /// </summary>
        public AudioPlayerSkinDefine Define = new AudioPlayerSkinDefine();

        protected override void OnApply(GameObject target)
        {
            // target must carry an AudioPlayer with every referenced part assigned, or a
            // NullReferenceException is thrown.
            var ap = target.GetComponent<MeldeLor.UI.AudioPlayer>();
            // The same suite instance is registered on a full-layout part and its lite or simple
            // counterpart, so both show one asset.
            var left = new UnityImageSkinSuite() { DefaultIdentifier = DefaultIdentifier, AssetName = Define.BgLeft };
            RegisterAsSkin(ap.Left.gameObject, left);
            RegisterAsSkin(ap.LiteLeft.gameObject, left);
            var mid = new UnityImageSkinSuite() { DefaultIdentifier = DefaultIdentifier, AssetName = Define.BgMid };
            RegisterAsSkin(ap.Mid.gameObject, mid);
            RegisterAsSkin(ap.SimpleBackground.gameObject, mid);
            var right = new UnityImageSkinSuite() { DefaultIdentifier = DefaultIdentifier, AssetName = Define.BgRight };
            RegisterAsSkin(ap.Right.gameObject, right);
            RegisterAsSkin(ap.LiteRight.gameObject, right);

            // Each button suite gives all four states the same asset, so the button's skin is the
            // same when normal, pressed, highlighted or disabled.
            var btnPlay = new UnityButtonSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                ButtonSkinDefine = new ButtonSkinDefine()
                {
                    Normal = Define.BtnPlay,
                    Pressed = Define.BtnPlay,
                    Highlight = Define.BtnPlay,
                    Disable = Define.BtnPlay
                }
            };
            RegisterAsSkin(ap.BtnPlay.gameObject, btnPlay);


            var btnPause = new UnityButtonSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                ButtonSkinDefine = new ButtonSkinDefine()
                {
                    Normal = Define.BtnPause,
                    Pressed = Define.BtnPause,
                    Highlight = Define.BtnPause,
                    Disable = Define.BtnPause
                }
            };
            RegisterAsSkin(ap.BtnPause.gameObject, btnPause);
            var btnVolume = new UnityButtonSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                ButtonSkinDefine = new ButtonSkinDefine()
                {
                    Normal = Define.VolumeNormal,
                    Pressed = Define.VolumeNormal,
                    Highlight = Define.VolumeNormal,
                    Disable = Define.VolumeNormal
                }
            };
            RegisterAsSkin(ap.VolumeBtn.gameObject, btnVolume);
            RegisterAsSkin(ap.SimpleVolumeBtn.gameObject, btnVolume);

            var btnlitePlay = new UnityButtonSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                ButtonSkinDefine = new ButtonSkinDefine()
                {
                    Normal = Define.BtnLitePlay,
                    Pressed = Define.BtnLitePlay,
                    Highlight = Define.BtnLitePlay,
                    Disable = Define.BtnLitePlay
                }
            };
            RegisterAsSkin(ap.LitePlay.gameObject, btnlitePlay);

            // The progress bar and the volume panel get default-constructed skins that take
            // nothing from Define.
            RegisterAsSkin(ap.PlayProgress.gameObject, new PlayProgressSkin());

            RegisterAsSkin(ap.VolumeComponent.gameObject, new VolumeControlSkin());
        }
    }
}
