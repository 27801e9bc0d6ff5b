/*
 * Registers the skin of the recording control. OnApply locates the operate buttons, play toggle,
 * red play-head line, mic icon and mic slider by the same hierarchy paths the factory uses. It
 * registers a sub-skin for each part, drawing assets named in VoiceRecordSkinDefine from the pack
 * given by DefaultIdentifier. Buttons get a four-state button suite; the toggle gets selectable
 * transitions plus separate background and checkmark sprites; images get an image suite. The
 * PureModeMic container is shown while its children are skinned and hidden again at the end.
 */
using Autofac;
using Common._3dpControl;
using NAssetsDatabase;
using UICommon._3dpControl;
using UnityButton;
using UnityEngine;
using UnityEngine.UI;
using UnityImage;
using UnityToggle;
using MeldeLor.UI;
using UnityText;

namespace VoiceRecordControl
{
    /// <summary>
    /// Keyed by the control type, which ties this suite to VoiceRecordControl.
    /// </summary>
    [Register(  typeof(SkinSuiteBase), typeof(VoiceRecordControl))]
    public class VoiceRecordSkinSuite : SkinSuiteBase
    {
        /// <summary>
        /// Copied into every sub-suite and sprite below, so overriding it moves all parts to
        /// another pack together.
        /// </summary>
        public override string DefaultIdentifier { get; set; } = "2bb0e16b-30b6-4531-beb1-513b5a2c8525";

        public VoiceRecordSkinDefine VoiceRecordSkinDefine { get; set; } = new VoiceRecordSkinDefine();

        protected override void OnApply(UnityEngine.GameObject target)
        {
        
           
            GameObject deletebutton = target.transform.Find("Bottom/BottomOperate/Delete").gameObject;
            GameObject confirmbutton = target.transform.Find("Bottom/BottomOperate/Confirm").gameObject;
            GameObject savebutton = target.transform.Find("Bottom/BottomOperate/Save").gameObject;
            GameObject playtoggle = target.transform.Find("Bottom/BottomOperate/Play").gameObject;
            GameObject recordtoggle = target.transform.Find("Bottom/BottomOperate/Record").gameObject;
            GameObject micicon = target.transform.Find("Bottom/PureModeMic/Mic/MicIcon").gameObject;
            GameObject redline = target.transform.Find("VisualView/VoiceVisual/PlayHead/line").gameObject;
            // PureModeMic is activated here if needed and deactivated by ApplyMicIcon at the end,
            // so it ends inactive whatever its state on entry.
            GameObject purecontainer = target.transform.Find("Bottom/PureModeMic").gameObject;
            if (!purecontainer.activeSelf)
                purecontainer.SetActive(true);

            // Found relative to the container rather than from target.
            GameObject Slider = purecontainer.transform.Find("Mic/voiceSlider").gameObject;

            ApplydeleteBtn(deletebutton);
            ApplyconfirmBtn(confirmbutton);
            ApplySaveBtn(savebutton);
            ApplyRecordBtn(recordtoggle);
            ApplyPlayToggle(playtoggle);
           
            ApplyRedLine(redline);
            ApplyMicSlider(Slider);
            // Must run last, because it hides the container that the slider and icon belong to.
            ApplyMicIcon(micicon,purecontainer);
          
        


        }

        private void ApplyRedLine(GameObject target)
        {
            RegisterAsSkin(target, new UnityImageSkinSuite()
            {
                DefaultIdentifier = this.DefaultIdentifier,
                AssetName = VoiceRecordSkinDefine.RedLine_Normal,
            });
        }


        private void ApplyPlayToggle(GameObject target)
        {
            UnityToggle.UnityToggle play = target.GetComponent<UnityToggle.UnityToggle>();

            // Only the highlighted, pressed and disabled transitions are set here; the normal look
            // comes from the background sprite registered below.
            RegisterAsSkin(target, new UICommon._3dpControl.ControlTransition.SelectableSkinSuite(play.ControlSelectable)
            {
                DefaultIdentifier = DefaultIdentifier,
                Highlight = VoiceRecordSkinDefine.Play_Hightlighted,
                Pressed = VoiceRecordSkinDefine.Play_Press,
                Disable = VoiceRecordSkinDefine.Play_Disable,           
            });


        

            UnityImage.UnityImage background = play.BackgroundImageControl;
            RegisterAsSkin(background, "ImageSource", new AssetSprite()
            {
                Category = Category.Presentation,
                PackIdentifier = this.DefaultIdentifier,
                Asset = VoiceRecordSkinDefine.Play_Normal,
            });

            UnityImage.UnityImage checkmark = play.CheckmarkImageControl;
            // The checkmark uses the pressed art, so a checked toggle shows the same sprite as its
            // pressed state.
            RegisterAsSkin(checkmark, "ImageSource", new AssetSprite()
            {
                Category = Category.Presentation,
                PackIdentifier = this.DefaultIdentifier,
                Asset = VoiceRecordSkinDefine.Play_Press,
            });


        }

        private void ApplyMicIcon(GameObject target,GameObject parent)
        {
         
            RegisterAsSkin(target, new UnityImageSkinSuite()
            {
                DefaultIdentifier = this.DefaultIdentifier,
                AssetName = VoiceRecordSkinDefine.Icon,
            });
            // Hides PureModeMic after the icon skin is registered, which OnApply relies on to
            // leave the container inactive.
            parent.SetActive(false);

        }

        private void ApplyMicSlider(GameObject target)
        {
            Debug.Log(target.name);
            // Unlike the other parts, no pack identifier or asset names are passed to this suite
            // here.
            RegisterAsSkin(target, new PlayProgressControl.PlayProgressSkin());

        }

        private void ApplydeleteBtn(GameObject target)
        {
            // The nested initializer sets Normal, Pressed, Disable and Highlight on the
            // ButtonSkinDefine instance the suite already holds instead of assigning a new one;
            // the delete button takes the Cancel_ assets.
            RegisterAsSkin(target, new UnityButtonSkinSuite()
            {
                DefaultIdentifier = this.DefaultIdentifier,
                ButtonSkinDefine =
                {
                    Normal = VoiceRecordSkinDefine.Cancel_Normal,
                    Pressed = VoiceRecordSkinDefine.Cancel_Presee,
                    Disable = VoiceRecordSkinDefine.Cancel_Disable,
                    Highlight = VoiceRecordSkinDefine.Cancel_Highlighted,

                }
            });
        }

        private void ApplyconfirmBtn(GameObject target)
        {
            RegisterAsSkin(target, new UnityButtonSkinSuite()
            {
                DefaultIdentifier = this.DefaultIdentifier,
                ButtonSkinDefine =
                {
                    Normal = VoiceRecordSkinDefine.Confirm_Normal,
                    Pressed = VoiceRecordSkinDefine.Confirm_Press,
                    Disable = VoiceRecordSkinDefine.Confirm_Disable,
                    Highlight = VoiceRecordSkinDefine.Confirm_Hightlighted,
                }
            });
        }

        private void ApplySaveBtn(GameObject target)
        {
            RegisterAsSkin(target, new UnityButtonSkinSuite()
            {
                DefaultIdentifier = this.DefaultIdentifier,
                ButtonSkinDefine =
                {
                    Normal = VoiceRecordSkinDefine.Save_Noraml,
                    Pressed = VoiceRecordSkinDefine.Save_Press,
                    Disable = VoiceRecordSkinDefine.Save_Disable,
                    Highlight = VoiceRecordSkinDefine.Save_Hightlighted,
                }
            });
        }

        private void ApplyPlayBtn(GameObject target)
        {
            RegisterAsSkin(target, new UnityButtonSkinSuite()
            {
                DefaultIdentifier = this.DefaultIdentifier,
                ButtonSkinDefine =
                {
                    Normal = VoiceRecordSkinDefine.Play_Normal,
                    Pressed = VoiceRecordSkinDefine.Play_Press,
                    Disable = VoiceRecordSkinDefine.Play_Disable,
                    Highlight = VoiceRecordSkinDefine.Play_Hightlighted,
                }
            });
        }

        /// <summary>
        /// The record control is skinned as a plain four-state button, matching how the factory
        /// mounts it.
        /// </summary>
        private void ApplyRecordBtn(GameObject target)
        {
            RegisterAsSkin(target, new UnityButtonSkinSuite()
            {
                DefaultIdentifier = this.DefaultIdentifier,
                ButtonSkinDefine =
                {
                    Normal = VoiceRecordSkinDefine.Record_Normal,
                    Pressed = VoiceRecordSkinDefine.Record_Press,
                    Disable = VoiceRecordSkinDefine.Record_Disable,
                    Highlight = VoiceRecordSkinDefine.Record_Hightlighted,
                }
            });
        }
    }
}
