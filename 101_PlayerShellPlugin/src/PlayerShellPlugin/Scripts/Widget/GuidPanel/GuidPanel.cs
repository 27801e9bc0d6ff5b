/*
 * Holds four hint panels that tell the user how to control a player, one for each pairing of a PC
 * or whiteboard device with a model or panorama format. OnEnter binds the marked children, hides
 * all four panels and fills their texts from LanguageConfigMgr by key. GetCurrentGuidObj then
 * picks one panel for a given device and format. OnEnter must run first, because until then the
 * GameObject fields that GetCurrentGuidObj returns are unset.
 */
using NDPluginsKit.UISystem;
using obtaro;
using PlayerShellPlugin.Common;
using UnityEngine;
using UnityEngine.UI;

namespace PlayerShellPlugin.Scripts.Widget.GuidPanel
{
    [UIResource("PlayerShellPlugin/guidpanel")]
    class GuidPanel : FrameworkBaseDlg
    {
      
        [TransformSearch("guide_pc_model_player", "UnityEngine.Transform")]
        Transform _pcModelPlayer;
        /// <summary>
        /// Cached from _pcModelPlayer in OnEnter; the Go fields are what GetCurrentGuidObj hands
        /// out.
        /// </summary>
        GameObject _pcModelPlayerGo;

        [TransformSearch("guide_pc_model_player/t1", "UnityEngine.UI.Text")]
        Text _pcModelPlayerT1;

        [TransformSearch("guide_pc_model_player/t2", "UnityEngine.UI.Text")]
        Text _pcModelPlayerT2;

        [TransformSearch("guide_pc_panorama_player", "UnityEngine.Transform")]
        Transform _pcPanoramaPlayer;
        GameObject _pcPanoramaPlayerGo;

        [TransformSearch("guide_pc_panorama_player/Text", "UnityEngine.UI.Text")]
        Text __pcPanoramaPlayerText;

        [TransformSearch("guide_whiteboard_model_player", "UnityEngine.Transform")]
        Transform  _whiteboardModelPlayer;
        GameObject _whiteboardModelPlayerGo;

        [TransformSearch("guide_whiteboard_model_player/t1", "UnityEngine.UI.Text")]
        Text _whiteboardModelPlayerT1;

        [TransformSearch("guide_whiteboard_model_player/t2", "UnityEngine.UI.Text")]
        Text _whiteboardModelPlayerT2;

        [TransformSearch("guide_whiteboard_panorama_player", "UnityEngine.Transform")]
        Transform  _whiteboardPanoramaPlayer;
        GameObject _whiteboardPanoramaPlayerGo;

        [TransformSearch("guide_whiteboard_panorama_player/Text", "UnityEngine.UI.Text")]
        Text _whiteboardPanoramaPlayerText;

        public override void OnEnter()
        {
            base.OnEnter();
            // The lines below read the TransformSearch fields at once, so they rely on this call
            // having filled them from this transform; a field left null would throw at its first
            // use.
            UiBind.AutoSetField(this, transform);

            _pcModelPlayerGo = _pcModelPlayer.gameObject;
            // Every panel starts hidden, and showing the one chosen by GetCurrentGuidObj is left
            // to the caller.
            _pcModelPlayerGo.SetActive(false);

            _pcPanoramaPlayerGo = _pcPanoramaPlayer.gameObject;
            _pcPanoramaPlayerGo.SetActive(false);

            _whiteboardModelPlayerGo = _whiteboardModelPlayer.gameObject;
            _whiteboardModelPlayerGo.SetActive(false);

            _whiteboardPanoramaPlayerGo = _whiteboardPanoramaPlayer.gameObject;
            _whiteboardPanoramaPlayerGo.SetActive(false);

            // These texts are set only here, from language keys, so a language change shows up
            // only when the panel is entered again.
            _pcModelPlayerT1.text = Singleton<LanguageConfigMgr>.GetInstance().GetLanguageValue("mouse360");
            _pcModelPlayerT2.text = Singleton<LanguageConfigMgr>.GetInstance().GetLanguageValue("mousewheel");
            __pcPanoramaPlayerText.text = Singleton<LanguageConfigMgr>.GetInstance().GetLanguageValue("mousedrag");

            _whiteboardModelPlayerT1.text = Singleton<LanguageConfigMgr>.GetInstance().GetLanguageValue("fingerswipe");
            _whiteboardModelPlayerT2.text = Singleton<LanguageConfigMgr>.GetInstance().GetLanguageValue("fingerpinch");
            _whiteboardPanoramaPlayerText.text = Singleton<LanguageConfigMgr>.GetInstance().GetLanguageValue("mouseeleftright");
        }

        public GameObject GetCurrentGuidObj(EPlayDevice playDevice, string format)
        {
            var language = GlobalValues.GetLanguageEnvironment();
        
            // Any device value other than Pc falls through to the whiteboard panels.
            if (playDevice == EPlayDevice.Pc)
            {
                // The match is exact and case-sensitive, so "panorama", null or any other string
                // yields the model panel.
                if (format == "Panorama")
                {
                    return _pcPanoramaPlayerGo;
                }
                else
                    return _pcModelPlayerGo;
            }
            else
            {
                if (format == "Panorama")
                {
                    return _whiteboardPanoramaPlayerGo;
                }
                else
                    return _whiteboardModelPlayerGo;
            }
        }
    }
}
