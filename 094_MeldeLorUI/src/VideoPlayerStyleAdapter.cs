/*
 * Wires a VideoPlayer to the child objects under its own GameObject and gives those children their
 * starting values and text styles. The constructor stores the player. Update then runs three steps
 * in order: it looks up children by fixed paths and stores their components on the player, resets
 * the progress bar, volume and toast, and styles the title and time labels. The last two steps
 * read fields that the first one fills, so they depend on it running first.
 */
namespace MeldeLor.UI
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 样式适配器
    /// </summary>
    [Serializable]
    public class VideoPlayerStyleAdapter
    {
        /// <summary>
        /// The player whose fields this adapter fills and styles. It is set once in the constructor
        /// and never replaced.
        /// </summary>
        private readonly VideoPlayer _view;

        /// <summary>
        /// .ctor
        /// </summary>
        public VideoPlayerStyleAdapter(VideoPlayer player)
        {
            // A null player is rejected here, so the later steps can use _view without checking
            // it.
            if (player == null)
            {
                throw new ArgumentNullException("player");
            }

            _view = player;
        }

        /// <summary>
        /// 样式初始化
        /// </summary>
        public void Update()
        {
            // The order matters because InitPanels and InitText read PlayProgress,
            // VolumeComponent, ToastCom, Title and the time labels, which FindMembers assigns.
            // Calling Update again repeats the lookups and resets every value and style.
            FindMembers();
            InitPanels();
            InitText();
        }

        private void FindMembers()
        {
            // All paths are relative to the player's own transform. Transform.Find returns null
            // for a missing child, so renaming or moving a child makes its GetComponent call
            // throw.
            var root = _view.gameObject.transform;

            // 1. TopArea
            _view.TopArea = root.Find("TopArea").GetComponent<Image>();
            _view.Title = root.Find("TopArea/title").GetComponent<Text>();
            _view.BtnClose = root.Find("TopArea/btnClose").GetComponent<Button>();

            // 2. DisplayArea
            _view.Display = root.Find("DisplayArea").GetComponent<Image>();
            _view.Target = root.Find("DisplayArea/target").GetComponent<RawImage>();
            _view.BtnPlayMid = root.Find("DisplayArea/PlayButton").GetComponent<Button>();
            _view.ToastCom = root.Find("DisplayArea/timeToast").GetComponent<Toast>();
            _view.Loading = root.Find("DisplayArea/Loading").GetComponent<Text>();
            // Only the GameObject is kept here, not a component.
            _view.LoadingGif = root.Find("DisplayArea/LoadingGif").gameObject;

            // 3. BottomArea
            _view.BottomArea = root.Find("BottomArea").GetComponent<Image>();

            // 3.1.2 ControlArea
            _view.Control = root.Find("BottomArea/ControlArea").GetComponent<Image>();
            _view.BtnPause = root.Find("BottomArea/ControlArea/btnPause").GetComponent<Button>();
            _view.BtnPlay = root.Find("BottomArea/ControlArea/btnPlay").GetComponent<Button>();
            _view.BtnNext = root.Find("BottomArea/ControlArea/btnNext").GetComponent<Button>();

            // 3.1.2.1 PlayTime
            _view.Info = root.Find("BottomArea/ControlArea/PlayTime").GetComponent<Image>();
            _view.CurrTime = root.Find("BottomArea/ControlArea/PlayTime/currTime").GetComponent<Text>();
            _view.Sep = root.Find("BottomArea/ControlArea/PlayTime/sep").GetComponent<Text>();
            _view.TotalTime = root.Find("BottomArea/ControlArea/PlayTime/totalTime").GetComponent<Text>();

            // 3.1.3 Fuc
            _view.Func = root.Find("BottomArea/Fuc").GetComponent<Image>();
            _view.VolumeComponent = root.Find("BottomArea/Fuc/volume").GetComponent<VolumeControl>();
            _view.BtnFullScreen = root.Find("BottomArea/Fuc/btnFullScreen").GetComponent<Button>();
            _view.BtnExitFullScreen = root.Find("BottomArea/Fuc/btnExitFullScreen").GetComponent<Button>();

            // 3.2 PlayProgress
            _view.PlayProgress = root.Find("BottomArea/PlayProgress").GetComponent<PlayProgress>();
        }

        private void InitPanels()
        {
            // 3.2 PlayProgress
            _view.PlayProgress.MinValue = 0.0f;
            _view.PlayProgress.CacheValue = 0.0f;
            _view.PlayProgress.MaxValue = 1f;
            _view.PlayProgress.Value = 0.0f;

            _view.VolumeComponent.Value = 100.0f;

            // 2.7
            var p = _view.ToastCom.transform;
            p.localScale = Vector3.one;
            p.localPosition = Vector3.zero;
            _view.ToastCom.GetComponent<Image>().color = new Color(0, 0, 0, 0.8f);
            _view.ToastCom.Label.fontSize = 14;
            _view.ToastCom.Label.color = Color.white;
        }

        private void InitText()
        {
            // The title uses dark gray 0x33 at full alpha and shows placeholder text until a real
            // title is set.
            _view.Title.alignment = TextAnchor.MiddleLeft;
            _view.Title.fontSize = 14;
            _view.Title.color = new Color32(0x33, 0x33, 0x33, 255);
            _view.Title.text = ".....";

            _view.CurrTime.alignment = TextAnchor.MiddleLeft;
            // Overflow on both axes lets the time text spill past its rect rather than wrap or
            // clip. "--:--" shows until a time is written.
            _view.CurrTime.horizontalOverflow = HorizontalWrapMode.Overflow;
            _view.CurrTime.verticalOverflow = VerticalWrapMode.Overflow;
            _view.CurrTime.fontSize = 12;
            _view.CurrTime.color = new Color32(0x33, 0x33, 0x33, 255);
            _view.CurrTime.text = "--:--";

            // The separator and total-time labels share the current-time style, so the three read
            // as one "current / total" line.
            _view.Sep.alignment = TextAnchor.MiddleLeft;
            _view.Sep.horizontalOverflow = HorizontalWrapMode.Overflow;
            _view.Sep.verticalOverflow = VerticalWrapMode.Overflow;
            _view.Sep.fontSize = 12;
            _view.Sep.color = new Color32(0x33, 0x33, 0x33, 255);
            _view.Sep.text = "/";

            _view.TotalTime.alignment = TextAnchor.MiddleLeft;
            _view.TotalTime.horizontalOverflow = HorizontalWrapMode.Overflow;
            _view.TotalTime.verticalOverflow = VerticalWrapMode.Overflow;
            _view.TotalTime.fontSize = 12;
            _view.TotalTime.color = new Color32(0x33, 0x33, 0x33, 255);
            _view.TotalTime.text = "--:--";
        }
    }
}
