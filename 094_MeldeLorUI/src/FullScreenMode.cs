/*
 * Moves the video player into a fullscreen UI target and later puts it back under its former
 * parent and sibling index. Enter picks the target once: the player's AttachTargetInFullScreen if
 * it is set, or else a black, top-sorted overlay canvas built here. It then caches the player's
 * parent and sibling index, reparents the player, stretches its RectTransform over the target and
 * swaps the fullscreen and exit buttons. Exit uses those cached values to undo this. The
 * _isFullScreen flag guards both calls, so repeated Enter or Exit calls do nothing.
 */
using System;
using MeldeLor.UI.Platform;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;
using RenderMode = UnityEngine.RenderMode;

namespace MeldeLor.UI
{
    [Serializable]
    public class FullScreenMode : IPlayMode
    {
        /// <summary>
        /// Enter raises OnWillEnterFullscreen before it reparents anything and
        /// OnAlreadyEnterFullScreen after the flag is set. Exit raises OnAlreadyExitFullscreen
        /// while IsFullScreen still reads true.
        /// </summary>
        public event Action OnWillEnterFullscreen;
        public event Action OnAlreadyEnterFullScreen;
        public event Action OnAlreadyExitFullscreen;

        private const string CanvasName = "FullScreenCanvas";

        [SerializeField]
        private VideoPlayer _videoPlayer;

        [SerializeField]
        private Transform _transform;

        private Vector3 _initPos;

        private int _initSiblingIdx;

        private Vector3 _playerPos;

        private Vector2 _playerSize;

        private Vector3 _playerScale;

        private Vector3 _playerRation;

        private Vector2 _initSize = new Vector2(630, 460);

        public bool IsFullScreen
        {
            get => _isFullScreen;
        }

        private bool _isFullScreen = false;

        /// <summary>
        /// Holds the player's parent from before Enter, and Exit reparents to it. It is only valid
        /// after at least one Enter.
        /// </summary>
        private Transform _originalCanvas;

        private Canvas _fullscreenCanvas;

        private bool _isFullscreenCanvasNotNull;

        private VideoPlayerControlLayout _controlLayout = null;

        private IScreen _screen = new SpecialScreen();

        /// <exception cref="ArgumentNullException"></exception>
        public FullScreenMode([NotNull] VideoPlayer videoPlayer)
        {
            if (videoPlayer == null)
            {
                throw new ArgumentNullException(nameof(videoPlayer));
            }

            _videoPlayer = videoPlayer;
            
            _transform = _videoPlayer.gameObject.transform;
        }

        private void Start()
        {
            _isFullscreenCanvasNotNull = _fullscreenCanvas != null;
        }

        public void Enter()
        {
            if (_isFullScreen)
            {
                return;
            }

            // The target is resolved only once. After the first Enter, AttachTargetInFullScreen
            // stays set, so later calls reuse it and never build a second canvas.
            if (_videoPlayer.AttachTargetInFullScreen == null)
            {
                //If the FullScreenCanvas is not specified, a new FullScreenCanvas will be created
                if (_fullscreenCanvas == null)
                {
                    _fullscreenCanvas = CreateFullScreenCanvas();
                }

                //TargetCanvas is the Rect transform of the FullScreenCanvas root
                _videoPlayer.AttachTargetInFullScreen = _fullscreenCanvas.GetComponentInParent<RectTransform>();
            }

            //Invoke FullScreenEvent
            OnWillEnterFullscreen?.Invoke();

            //cache the parent of player's transform
            _originalCanvas = _videoPlayer.transform.parent;

            // The index is read before SetParent moves the player, so it records the position
            // among the original siblings.
            _initSiblingIdx = _transform.GetSiblingIndex();

            // Built from the RectTransform before its anchors and offsets are overwritten below.
            // Exit passes the same rect back to RefreshLayout after reparenting.
            _controlLayout = new VideoPlayerControlLayout(_transform.GetComponent<RectTransform>());

            //for full screen
            var targetCanvas = _videoPlayer.AttachTargetInFullScreen;
            targetCanvas.gameObject.SetActive(true);

            _videoPlayer.transform.SetParent(targetCanvas.transform);

            //Readjusting transform and size params
            var rectTransform = _transform.GetComponent<RectTransform>();
            // Anchors of 0..1 with zero offsets make the rect fill its new parent exactly,
            // whatever size it had before.
            rectTransform.anchorMax = Vector2.one;
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.anchoredPosition3D = Vector3.zero;

            // The horizontal inset applies only on the canvas built here and only when _screen
            // matches the device model. For example, a 1920-pixel-wide screen gives 96 pixels of
            // padding on each side.
            if (targetCanvas.name.Equals(CanvasName))
            {
                if (_screen.IsMatch(SystemInfo.deviceModel))
                {
                    var width = Screen.width;
                    rectTransform.offsetMax = new Vector2(-(int) (width * 0.05), 0);
                    rectTransform.offsetMin = new Vector2((int) (width * 0.05), 0);
                }
            }

            _transform.localEulerAngles = Vector3.zero;
            _transform.localScale = Vector3.one;
            // As the last child it draws above every other child of the target.
            _transform.SetAsLastSibling();

            UpdateButtonStaus(true);

            _isFullScreen = true;

            OnAlreadyEnterFullScreen?.Invoke();
        }

        public void Exit()
        {
            if (!_isFullScreen)
            {
                return;
            }

            var previewTransform = _originalCanvas;
            _videoPlayer.transform.SetParent(previewTransform.transform);
            _controlLayout?.RefreshLayout(_transform.GetComponent<RectTransform>());

            // SetParent appends the player as the last child, so the cached index has to be
            // restored after reparenting.
            _transform.SetSiblingIndex(_initSiblingIdx);

            UpdateButtonStaus(false);

            OnAlreadyExitFullscreen?.Invoke();

            _isFullScreen = false;

            // Only the canvas built here is hidden. A target supplied through
            // AttachTargetInFullScreen stays active after exit.
            if (_fullscreenCanvas != null)
            {
                _fullscreenCanvas.gameObject.SetActive(false);
            }
        }

        private void UpdateButtonStaus(bool isFullScreen)
        {
            _videoPlayer.BtnExitFullScreen.gameObject.SetActive(isFullScreen);
            _videoPlayer.BtnFullScreen.gameObject.SetActive(!isFullScreen);
        }

        private Canvas CreateFullScreenCanvas()
        {
            var canvasGameObject = new GameObject(CanvasName);

            var canvas = canvasGameObject.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            // This high order keeps the canvas above overlay canvases that have lower sorting
            // orders.
            canvas.sortingOrder = 32767;

            var canvasScaler = canvasGameObject.AddComponent<CanvasScaler>();
            canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            // The reference resolution is the screen size at creation, with width matching, so the
            // scale starts at 1. If the screen width later halves, for example from 1920 to 960,
            // the UI scales to 0.5.
            canvasScaler.referenceResolution = new Vector2(Screen.width, Screen.height);
            canvasScaler.matchWidthOrHeight = 0f;

            canvasGameObject.AddComponent<GraphicRaycaster>();

            // The black image fills the whole canvas and forms the backdrop around the player.
            var image = canvasGameObject.AddComponent<Image>();
            image.color = Color.black;

            canvasGameObject.transform.SetAsLastSibling();

            return canvas;
        }
    }
}
