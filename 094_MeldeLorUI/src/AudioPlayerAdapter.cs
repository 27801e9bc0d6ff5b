/*
 * Sets up an AudioPlayer's UI once, when the adapter is constructed. It looks up each child of the
 * player's object by a fixed hierarchy path and stores the references on the view, then styles the
 * panels, buttons, sliders and labels through those references. The player has three layouts,
 * "normal", "lite" and "simple". After setup only the normal layout is active, and the pause
 * button and loading block are hidden.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    class AudioPlayerAdapter
    {
        public AudioPlayer View { get; }
        /// <summary>
        /// The order matters: every Init method reads the references that FindMembers stores on the
        /// view, so it must run first.
        /// </summary>
        public AudioPlayerAdapter(AudioPlayer audioPlayer)
        {
            View = audioPlayer;
            FindMembers();
            InitPanels();
            InitBtns();
            InitText();
        }
        /// <summary>
        /// Each path is relative to the player's own transform. If a child is missing, Find returns
        /// null and the chained gameObject or GetComponent access throws.
        /// </summary>
        void FindMembers()
        {
            AudioPlayer t = View;
            t.Normal = t.gameObject.transform.Find("normal").gameObject;
            t.Left = t.gameObject.transform.Find("normal/PlayerPanel").GetComponent<Image>();
            t.BtnPlay = t.gameObject.transform.Find("normal/PlayerPanel/btnPlay").GetComponent<Button>();
            t.BtnPause = t.gameObject.transform.Find("normal/PlayerPanel/btnPause").GetComponent<Button>();
            t.Mid = t.gameObject.transform.Find("normal/InfoPanel").GetComponent<Image>();
            t.PlayProgress = t.gameObject.transform.Find("normal/InfoPanel/progress").GetComponent<PlayProgress>();
            t.Title = t.gameObject.transform.Find("normal/InfoPanel/title").GetComponent<Text>();
            t.CurrTime = t.gameObject.transform.Find("normal/InfoPanel/currTime").GetComponent<Text>();
            t.Sep = t.gameObject.transform.Find("normal/InfoPanel/sep").GetComponent<Text>();
            t.TotalTime = t.gameObject.transform.Find("normal/InfoPanel/totalTime").GetComponent<Text>();
            t.ToastCom = t.gameObject.transform.Find("normal/bubblePreset").GetComponent<Toast>();
            t.Right = t.gameObject.transform.Find("normal/ExtensionPanel").GetComponent<Image>();
            t.VolumeBtn = t.gameObject.transform.Find("normal/ExtensionPanel/volumeBtn").GetComponent<Button>();
            t.VolumeComponent = t.gameObject.transform.Find("normal/ExtensionPanel/volume").GetComponent<VolumeControl>();

            t.Lite = t.gameObject.transform.Find("lite").gameObject;
            t.LiteLeft = t.gameObject.transform.Find("lite/liteLeft").GetComponent<Image>();
            t.LiteRight = t.gameObject.transform.Find("lite/liteRight").GetComponent<Image>();
            t.LitePlay = t.gameObject.transform.Find("lite/liteLeft/litePlay").GetComponent<Button>();
            t.LiteTitle = t.gameObject.transform.Find("lite/liteRight/liteTitle").GetComponent<Text>();
            t.LiteTime = t.gameObject.transform.Find("lite/liteRight/liteTime").GetComponent<Text>();

            t.Simple = t.gameObject.transform.Find("simple").gameObject;
            t.SimpleBackground = t.gameObject.transform.Find("simple/simpleBackground").GetComponent<Image>();
            t.SimpleVolumeBtn = t.gameObject.transform.Find("simple/volumeBtn").GetComponent<Button>();

            // Block is an overlay that holds the loading animation. It is configured here but left
            // inactive.
            t.Block = t.transform.Find("Block");
            // The block's own image is fully transparent, so only the spinner inside it can be
            // seen when the block is shown.
            t.Block.GetComponent<Image>().color = Color.clear;
            ImageExtend loadingComp = t.Block.Find("Loading").GetComponent<ImageExtend>();
            loadingComp.Color = new Color(0.5f, 0.5f, 0.5f, 1f);
            loadingComp.ImageType = ImageType.Animation;
            loadingComp.AnimPlayType = FrameAnimPlayType.Loop;
            // LoadAll returns an empty array when the folder holds no sprites. The guard then
            // leaves the component's existing frame list as it was.
            Sprite[] spriteSet = Resources.LoadAll<Sprite>("GUIExtendLibrary/Skin/Default/Loading");
            if (spriteSet != null && spriteSet.Length > 0)
                loadingComp.FrameAnimSpritesList = new List<Sprite>(spriteSet);
            t.Loading = t.Block.Find("Loading").GetComponent<ImageExtendAnimPlayer>();
            // The animation starts paused, and the whole block is deactivated just after, so
            // nothing plays until something shows the block.
            t.Loading.Pause();
            t.Block.gameObject.SetActive(false);
        }

        /// <summary>
        /// Hides the lite and simple layouts and lays out the toast bubble by hand.
        /// </summary>
        void InitPanels()
        {
            // The extra Canvas gives the lite play button its own canvas, with pixel snapping
            // switched off for it.
            Canvas overrideSorting = View.LitePlay.gameObject.AddComponent<Canvas>();
            overrideSorting.overridePixelPerfect = true;
            overrideSorting.pixelPerfect = false;
            // A nested Canvas needs its own GraphicRaycaster, or the button under it would not
            // receive clicks.
            View.LitePlay.gameObject.AddComponent<GraphicRaycaster>();
            View.Lite.SetActive(false);
            View.Simple.SetActive(false);
            // AutoLayout is turned off so the scale and position set below are not replaced by the
            // toast's own layout.
            View.ToastCom.AutoLayout = false;
            RectTransform toastRect = View.ToastCom.transform as RectTransform;
            toastRect.localScale = Vector3.one;
            toastRect.localPosition = Vector3.zero;
            // Near-opaque black background, so white text shows clearly.
            View.ToastCom.GetComponent<Image>().color = new Color(0x00 / 255f, 0x00 / 255f, 0x00 / 255f, 0.9733333f);
            RectTransform toastLabelRect = View.ToastCom.Label.transform as RectTransform;
            View.ToastCom.Label.alignment = TextAnchor.UpperCenter;
            View.ToastCom.Label.color = Color.white;
            View.ToastCom.Label.fontSize = 12;
            toastLabelRect.anchorMin = Vector2.zero;
            toastLabelRect.anchorMax = Vector2.one;
            toastLabelRect.localPosition = Vector3.zero;
            // With anchors stretched from 0 to 1, a sizeDelta of -4 makes the label 4 units
            // smaller than the toast on each axis. That leaves a 2-unit margin on every side.
            toastLabelRect.sizeDelta = new Vector2(-4, -4);
        }
        /// <summary>
        /// Makes the buttons show only their icons and sets the ranges and geometry of the progress
        /// and volume sliders.
        /// </summary>
        void InitBtns()
        {
            View.Left.type = Image.Type.Sliced;
            View.Right.type = Image.Type.Sliced;
            // Only play is shown at first; pause starts hidden.
            View.BtnPause.gameObject.SetActive(false);
            View.BtnPlay.transform.Find("Text").gameObject.SetActive(false);
            View.BtnPause.transform.Find("Text").gameObject.SetActive(false);
            View.VolumeBtn.transform.Find("Text").gameObject.SetActive(false);

            // Progress runs on a normalized 0 to 1 scale, and both its cached and current values
            // start at 0.
            View.PlayProgress.MinValue = 0;
            View.PlayProgress.MaxValue = 1;
            View.PlayProgress.CacheValue = 0;
            View.PlayProgress.Value = 0;
            RectTransform progressSlideRect = View.PlayProgress.transform.Find("Handle Slide Area") as RectTransform;
            // A zero sizeDelta keeps the handle area exactly at its anchored size. The handle's 8
            // by 0 size makes it 8 units wide, with its height coming entirely from its anchors.
            progressSlideRect.sizeDelta = Vector2.zero;
            Image progressHandleImg = View.PlayProgress.transform.Find("Handle Slide Area/Handle").gameObject.GetComponent<Image>();
            progressHandleImg.rectTransform.sizeDelta = new Vector2(8, 0);

            // Volume runs from 0 to 100 and starts at full.
            View.VolumeComponent.MinValue = 0;
            View.VolumeComponent.MaxValue = 100;
            View.VolumeComponent.Value = 100;
            Transform iconTransform = View.VolumeComponent.transform.Find("Icon");
            iconTransform.localEulerAngles = new Vector3(0, 0, 270);
            (iconTransform as RectTransform).sizeDelta = new Vector2(16, 16);
            RectTransform volumePrgTrans = View.VolumeComponent.transform.Find("Progressbar").GetComponent<RectTransform>();
            // The volume bar starts 20 units from the left, which leaves room for the 16-unit
            // icon. It also reaches 4 units past its anchors at the top and bottom.
            volumePrgTrans.offsetMin = new Vector2(20, -4);
            volumePrgTrans.offsetMax = new Vector2(0, 4);
            RectTransform fillArea = volumePrgTrans.Find("Fill Area").GetComponent<RectTransform>();
            fillArea.offsetMin = new Vector2(0, 0);
            fillArea.offsetMax = new Vector2(0, 0);
            RectTransform fill = fillArea.Find("Fill").GetComponent<RectTransform>();
            fill.offsetMin = new Vector2(0, 0);
            fill.offsetMax = new Vector2(0, 0);
            RectTransform handleSlideArea = volumePrgTrans.Find("Handle Slide Area").GetComponent<RectTransform>();
            // The handle area is inset 4 units on each side, half of the 8-unit handle. At value 0
            // the handle's centre sits 4 units in, so its left edge lines up with the bar's start
            // instead of spilling past it.
            handleSlideArea.offsetMin = new Vector2(4, 0);
            handleSlideArea.offsetMax = new Vector2(-4, 0);
            RectTransform handle = handleSlideArea.Find("Handle").GetComponent<RectTransform>();
            handle.pivot = new Vector2(0.5f, 0.5f);
            handle.sizeDelta = new Vector2(8, 0);

            View.LitePlay.transform.Find("Text").gameObject.SetActive(false);
            View.LiteLeft.type = Image.Type.Sliced;
            View.LiteRight.type = Image.Type.Sliced;
            View.SimpleVolumeBtn.transform.Find("Text").gameObject.SetActive(false);
            View.SimpleBackground.type = Image.Type.Sliced;
        }
        /// <summary>
        /// Sets font size, alignment and colour for the normal and lite labels and fills in their
        /// starting text.
        /// </summary>
        void InitText()
        {
            View.Title.alignment = TextAnchor.MiddleLeft;
            View.Title.fontSize = 14;
            View.Title.color = new Color32(0x33, 0x33, 0x33, 0xff);
            // If FilePath is null or empty, the fixed label is used instead, and since it has no
            // extension it passes through unchanged. Otherwise the folder and extension are
            // removed; for example, "C:/music/song.mp3" becomes "song".
            View.Title.text = Path.GetFileNameWithoutExtension(string.IsNullOrEmpty(View.FilePath) ? "无媒体" : View.FilePath);
            View.CurrTime.alignment = TextAnchor.MiddleRight;
            View.CurrTime.fontSize = 14;
            View.CurrTime.color = new Color32(0x40, 0x9e, 0xff, 0xff);
            // Times start at "00:00" until a clip's length is known.
            View.CurrTime.text = "00:00";
            View.Sep.alignment = TextAnchor.MiddleRight;
            View.Sep.fontSize = 14;
            View.Sep.color = new Color32(0x99, 0x99, 0x99, 0xff);
            View.Sep.text = "/";
            View.TotalTime.alignment = TextAnchor.MiddleRight;
            View.TotalTime.fontSize = 14;
            View.TotalTime.color = new Color32(0x99, 0x99, 0x99, 0xff);
            View.TotalTime.text = "00:00";

            View.LiteTitle.alignment = TextAnchor.MiddleLeft;
            View.LiteTitle.fontSize = 14;
            View.LiteTitle.color = new Color32(0x33, 0x33, 0x33, 0xff);
            // The lite labels copy the normal title and total time once, here.
            View.LiteTitle.text = View.Title.text;
            View.LiteTime.alignment = TextAnchor.MiddleLeft;
            View.LiteTime.fontSize = 14;
            View.LiteTime.color = new Color32(0x99, 0x99, 0x99, 0xff);
            View.LiteTime.text = View.TotalTime.text;
        }
    }
}
