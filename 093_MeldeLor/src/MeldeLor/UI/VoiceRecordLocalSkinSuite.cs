/*
 * Skins a voice-recording panel from a VoiceRecordSkinDefine by finding fixed child paths under
 * the target and applying smaller suites to each. The cancel, record, confirm and save buttons
 * each get a ButtonLocalSkinSuite that maps four state assets. The mic icon and play-head line get
 * an ImageLocalSkinSuite, the play control gets two sprites loaded through SkinSuiteUtility, and
 * the voice slider gets a PlayProgressLocalSkin. The button and image suites and both direct loads
 * share DefaultIdentifier, while the slider skin is created without it.
 */
using MeldeLor.UI.Skin.Core;
using UnityEngine;
using UnityEngine.UI;
namespace MeldeLor.UI
{
    public class VoiceRecordLocalSkinSuite : ISkinSuite
    {
        /// <summary>
        /// Asset source identifier passed to every button and image sub-suite and to both
        /// SkinSuiteUtility.Load calls.
        /// </summary>
        public string DefaultIdentifier { get; set; } = "VoiceInput_@1x";
        /// <summary>
        /// Asset names for every skinned part; the property names are used as they stand, so
        /// Cancel_Presee and Save_Noraml are the ones to set.
        /// </summary>
        public VoiceRecordSkinDefine voiceRecordSkinDefine { get; set; } = new VoiceRecordSkinDefine();

        public void Apply(GameObject target)
        {
            // Transform.Find returns null for a missing path, so reading .gameObject throws and
            // every part after the missing one stays unskinned.
            var voiceCancelBtn = target.transform.Find("Bottom/BottomOperate/Delete").gameObject;
            var cancelBtnSkinSuite = new ButtonLocalSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                ButtonSkinDefine = new ButtonSkinDefine
                {
                    Normal = voiceRecordSkinDefine.Cancel_Normal,
                    Pressed = voiceRecordSkinDefine.Cancel_Presee,
                    Highlight = voiceRecordSkinDefine.Cancel_Highlighted,
                    Disable = voiceRecordSkinDefine.Cancel_Disable
                }
            };
            cancelBtnSkinSuite.Apply(voiceCancelBtn);

            var voicePlayBtn = target.transform.Find("Bottom/BottomOperate/Play").gameObject;

            // The play control is skinned as two plain images rather than a button state set:
            // Play_Normal goes to its Background and Play_Press to Background/Checkmark.
            SkinSuiteUtility.Load(DefaultIdentifier, voiceRecordSkinDefine.Play_Normal, (sprite) =>
            {
                // The Background lookup runs inside the callback, whenever SkinSuiteUtility
                // delivers the sprite.
                var image = voicePlayBtn.transform.Find("Background").GetComponent<Image>();
                image.sprite = sprite;
            });

            SkinSuiteUtility.Load(DefaultIdentifier, voiceRecordSkinDefine.Play_Press, (sprite) =>
            {
                var image = voicePlayBtn.transform.Find("Background/Checkmark").GetComponent<Image>();
                image.sprite = sprite;
            });

            var recordState = target.transform.Find("Bottom/BottomOperate/Record").gameObject;
            // Record uses the same four-state button mapping, taking its states from the Record_
            // fields.
            var recordStateSkinSuite = new ButtonLocalSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                ButtonSkinDefine = new ButtonSkinDefine
                {
                    Normal = voiceRecordSkinDefine.Record_Normal,
                    Pressed = voiceRecordSkinDefine.Record_Press,
                    Highlight = voiceRecordSkinDefine.Record_Hightlighted,
                    Disable = voiceRecordSkinDefine.Record_Disable
                }
            };
            recordStateSkinSuite.Apply(recordState);

            var voiceVonfirmBtn = target.transform.Find("Bottom/BottomOperate/Confirm").gameObject;
            var confirmBtnSkinSuite = new ButtonLocalSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                ButtonSkinDefine = new ButtonSkinDefine
                {
                    Normal = voiceRecordSkinDefine.Confirm_Normal,
                    Pressed = voiceRecordSkinDefine.Confirm_Press,
                    Highlight = voiceRecordSkinDefine.Confirm_Hightlighted,
                    Disable = voiceRecordSkinDefine.Confirm_Disable
                }
            };
            confirmBtnSkinSuite.Apply(voiceVonfirmBtn);

            var voiceSaveBtn = target.transform.Find("Bottom/BottomOperate/Save").gameObject;
            var saveBtnSkinSuite = new ButtonLocalSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                ButtonSkinDefine = new ButtonSkinDefine
                {
                    Normal = voiceRecordSkinDefine.Save_Noraml,
                    Pressed = voiceRecordSkinDefine.Save_Press,
                    Highlight = voiceRecordSkinDefine.Save_Hightlighted,
                    Disable = voiceRecordSkinDefine.Save_Disable
                }
            };
            saveBtnSkinSuite.Apply(voiceSaveBtn);

            var voiceIcon = target.transform.Find("Bottom/PureModeMic/Mic/MicIcon").gameObject;
            // The mic icon and play-head line each take a single asset through
            // ImageSkinDefine.AssetName.
            var voiceIconSkinSuite = new ImageLocalSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                ImageSkinDefine = new ImageSkinDefine
                {
                    AssetName = voiceRecordSkinDefine.Icon
                }
            };
            voiceIconSkinSuite.Apply(voiceIcon);

            var playLine = target.transform.Find("VisualView/VoiceVisual/PlayHead/line").gameObject;
            var playLineSkinSuite = new ImageLocalSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                ImageSkinDefine = new ImageSkinDefine
                {
                    AssetName = voiceRecordSkinDefine.RedLine_Normal
                }
            };
            playLineSkinSuite.Apply(playLine);

            var voiceSlider = target.transform.Find("Bottom/PureModeMic/Mic/voiceSlider").gameObject;
            // The slider skin takes no identifier or asset names from this suite.
            var playProgressSkin = new PlayProgressLocalSkin();
            playProgressSkin.Apply(voiceSlider);
        }
    }
}
