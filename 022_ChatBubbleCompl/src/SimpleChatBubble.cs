/*
 * Wraps one chat bubble UI built from an asset bundle: Create loads the prefab and caches its
 * root, the Content text and the Background rect, and every later call relies on those cached
 * references. ParseSetting reads settings from JSON, and ApplySetting pushes them to the controls.
 * ShowContent wraps the text, sizes the text rect to its preferred size and copies that size to
 * the root. SetPosition picks the top-left or two-sided placement from bubbleStyle and converts a
 * screen point into a canvas position. In the two-sided case it also mirrors the background toward
 * the chosen side and keeps it inside the canvas.
 */
using System.IO;
using System;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;
using Common;

namespace ChatBubbleCompl {
    public class SimpleChatBubble : ChatBubbleBase {

        /// <summary>
        /// Set only inside the Create callback and null until the UI exists, so IsActive returns
        /// false and SetActive does nothing before then. The positioning methods use it without a
        /// check, so Create must complete first.
        /// </summary>
        private RectTransform _rootRect;
        /// <summary>
        /// Text component of the child named Content; it stays null if that child is missing, and
        /// ShowContent then only logs an error.
        /// </summary>
        private Text _contentText;
        /// <summary>
        /// Child named Background; two-sided placement flips and offsets it, and that rotation
        /// stays until the next placement.
        /// </summary>
        private RectTransform _backGroundRect;
        private const string BubbleDialogueName = "BubbleDialogue";

        public SimpleBubbleSetting simpleBubbleSetting {
            get {
               // The as cast yields null when Setting holds a different settings type.
               return Setting as SimpleBubbleSetting;
            }
            set {
                Setting = value;
            }
        }

        public SimpleBubbleShowType ShowType {
            get {
                // The integer is cast directly, so the default 1 gives TwoSide. Any value other
                // than 0 or 1 matches no case in SetPosition, and the bubble is then not placed.
                return (SimpleBubbleShowType)simpleBubbleSetting.bubbleStyle;
            }
        }

        public SimpleChatBubble(SimpleBubbleSetting setting) {
            Setting = setting;
        }

        /// <summary>
        /// When Setting is null nothing is built and callback is never invoked; callback also runs
        /// only when the factory returns a controller for the new id.
        /// </summary>
        public override void Create(Transform parent, Action callback = null, Action<string> error = null) {
            if (Setting != null) {

                // The layout file path joins the streaming-assets folder with the setting's
                // resUrl; the bundle folder and name come from the module singleton.
                var param = new UIFrameParam() {
                    filePath = Path.Combine(ChatBubbleModule.PATH_StreamingAssetsDir, Setting.resUrl),
                    resAbDir = ChatBubbleModule.Instance.ResAssetBundleDir,
                    resAbName = ChatBubbleModule.Instance.ResAssetBundleName,
                };
                UIFactory.Instance.CreateUI(param, false, parent, (id) => {
                    UIControlBaseComponent controler = UIFactory.Instance.GetUIById(id);
                    if (controler != null) {
                        _rootRect = controler.GetComponent<RectTransform>();
                        var contentTransForm = _rootRect.Find("Content");
                        if (contentTransForm != null) {
                            _contentText = contentTransForm.GetComponent<Text>();
                        }
                        // If Background is missing the field stays null; every later use checks it
                        // first.
                        _backGroundRect = _rootRect.Find("Background") as RectTransform;
                        if (callback != null) {
                            callback();
                        }
                    }
                });
            }
        }

        public override bool IsActive() {
            bool result = false;
            if (_rootRect != null) {
                result = _rootRect.gameObject.activeSelf;
            }
            return result;
        }

        public override void SetActive(bool bactive) {
            if (_rootRect != null) {
                _rootRect.gameObject.SetActive(bactive);
            }
        }

        /// <summary>
        /// The bubble is activated first, and the text is wrapped using fontCountPerRow before it
        /// is measured, so the measured size reflects the wrapped text.
        /// </summary>
        public override void ShowContent(string content) {
            SetActive(true);
            if (_contentText) {
                var formatText = AlgrithomUtility.GetFormatText(simpleBubbleSetting.fontCountPerRow, content, _contentText);
                _contentText.text = formatText;
                // The root is resized only through this callback, which SetPreferredSizeDelta
                // invokes only for non-empty text.
                SetPreferredSizeDelta(() => {
                    RefreshBubbleSize();
                });
            } else {
                Debug.LogError("oOntent Text is null!");
            }
        }

        /// <summary>
        ///  左上角绘制
        /// </summary>
        public void ShowBubbuleTopLeft(Vector2 screenPoint) {
            // Screen-pixel shift applied before placement: a head point at (400,300) becomes
            // (320,350), to the left of and above it.
            Vector2 pivotOffset = new Vector2(-80.0f,50.0f);
            screenPoint = screenPoint + pivotOffset;
            if(_backGroundRect != null)
            {
                // Clears any flip left by ShowBubbleTwoSide so the background is drawn upright.
                _backGroundRect.localRotation = Quaternion.Euler(new Vector3(0,0,0));
            }

            var posVec2 = AlgrithomUtility.GetBubbleScreenPoint(screenPoint, _rootRect, false);
            var pos = Vector3.zero;
            Camera worldCamera = null;
            var canvas = _rootRect.GetComponentInParent<Canvas>();
            if (canvas != null) {
                worldCamera = canvas.worldCamera;
            }
            // A Screen Space Overlay canvas needs a null camera for the conversion, so any
            // assigned worldCamera is dropped.
            if (canvas.renderMode == RenderMode.ScreenSpaceOverlay) {
                worldCamera = null;
            }
            // The position changes only when the screen point hits the canvas rectangle's plane;
            // otherwise the bubble stays where it was.
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(canvas.transform as RectTransform,
             posVec2, worldCamera, out pos)) {
                _rootRect.position = pos;
            }
        }

        /// <summary>
        ///  中上方绘制,参数分别是屏幕点、左边点、右边点
        /// </summary>
        public void ShowBubbleTwoSide(Vector2 screenPoint, Vector2 left, Vector2 right) {
            var isLeft = true;
            // isLeft reports which side the helper chose, and it drives the background mirroring
            // below.
            var posVec2 = AlgrithomUtility.GetBubblePointTwoSide(screenPoint, left, right, _rootRect,out isLeft);
            var pos = Vector3.zero;
            Camera worldCamera = null;
            var canvas = _rootRect.GetComponentInParent<Canvas>();
            if (canvas != null) {
                worldCamera = canvas.worldCamera;
            }
            if (canvas.renderMode == RenderMode.ScreenSpaceOverlay) {
                worldCamera = null;
            }
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(canvas.transform as RectTransform,
             posVec2, worldCamera, out pos)) {
                _rootRect.position = pos;
            }

            if(_backGroundRect != null)
            {
                if(isLeft)
                {
                    // Left side: the configured offsets are used as parsed, and a 180° turn about
                    // X flips the image vertically.
                    Vector2 offsetMin = Vector2.zero;
                    Vector2 offsetMax = Vector2.zero;
                    Utility.ParseOffset(simpleBubbleSetting.backImgOffset,out offsetMin,out offsetMax);
                    _backGroundRect.offsetMin = offsetMin;
                    _backGroundRect.offsetMax = offsetMax;
                    _backGroundRect.localRotation = Quaternion.Euler(new Vector3(180,0,0));
                }
                else
                {
                    // Right side: the offsets are mirrored horizontally, so min (5,0) and max
                    // (-10,0) become min (10,0) and max (-5,0). An extra 180° turn about Y flips
                    // the image left to right.
                    Vector2 offsetMin = Vector2.zero;
                    Vector2 offsetMax = Vector2.zero;
                    Utility.ParseOffset(simpleBubbleSetting.backImgOffset,out offsetMin,out offsetMax);
                    _backGroundRect.offsetMin = new Vector2(-offsetMax.x, offsetMin.y);
                    _backGroundRect.offsetMax = new Vector2(-offsetMin.x, offsetMax.y);
                    _backGroundRect.localRotation = Quaternion.Euler(new Vector3(180,180,0));
                }
            }

            if(_backGroundRect != null)
            {
                // The whole bubble is pushed back inside the canvas when the background's
                // bottom-left corner falls past the left edge or its rightmost corner past the right edge.
                Vector3[] corners = new Vector3[4];
                _backGroundRect.GetWorldCorners(corners);
                Rect viewRect = canvas.pixelRect;
                float dx1 = viewRect.x - corners[0].x;
                // The rightmost of two opposite corners is tested against the right edge, so the
                // result holds whichever way the background is mirrored.
                float dx2 = Mathf.Max(corners[0].x, corners[2].x) - (viewRect.x+viewRect.width);

                // Left overflow wins when both values are positive. The bubble shifts by exactly
                // the overhang, so a corner at x = -12 on a canvas starting at 0 moves it 12 units
                // right.
                if(dx1 > 0)
                {
                    pos = pos + new Vector3(dx1,0,0);
                }
                else if(dx2 > 0)
                {
                    pos = pos - new Vector3(dx2,0,0);
                }
                _rootRect.position = pos;
            }
        }

        /// <summary>
        /// Moves the rect horizontally so offsetMin.x equals left while its width stays the same.
        /// For example, offsetMin.x 10, offsetMax.x -20 and left 4 give 4 and -26. If the values
        /// are already equal, the rect is not changed.
        /// </summary>
        public void Left(RectTransform rt, float left) {
            if (left < rt.offsetMin.x) {
                // Left at rect
                float distance = rt.offsetMin.x - left;

                rt.offsetMin = new Vector2(left, rt.offsetMin.y);
                rt.offsetMax = new Vector2(rt.offsetMax.x - distance, rt.offsetMax.y);
            } else if (left > rt.offsetMin.x) {
                // Right at rect
                float distance = left - rt.offsetMin.x;

                rt.offsetMin = new Vector2(left, rt.offsetMin.y);
                rt.offsetMax = new Vector2(rt.offsetMax.x + distance, rt.offsetMax.y);
            }
        }

        /// <summary>
        /// Font size is applied whenever the text exists, but background offsets only when
        /// backImgRes and backImgOffset are both non-empty. callback runs synchronously on both
        /// branches.
        /// </summary>
        public override void ApplySetting(Action callback) {
            if (_contentText != null) {
                _contentText.fontSize = simpleBubbleSetting.fontSize;
            }
            if (!string.IsNullOrEmpty(simpleBubbleSetting.backImgRes) && !string.IsNullOrEmpty(simpleBubbleSetting.backImgOffset)) {
                if (_backGroundRect != null) {
                    var image = _backGroundRect.GetComponent<Image>();
                    if (image != null) {
                        Vector2 offsetMin = Vector2.zero;
                        Vector2 offsetMax = Vector2.zero;
                        Utility.ParseOffset(simpleBubbleSetting.backImgOffset, out offsetMin, out offsetMax);
                        var rt = image.rectTransform;
                        rt.offsetMin = offsetMin;
                        rt.offsetMax = offsetMax;
                    }
                }

                if (callback != null) {
                    callback();
                }
            } else {
                if (callback != null) {
                    callback();
                }
            }
        }

        // 2. 解析气泡资源配置
        public override void ParseSetting(string settingJson, Action<string> errorCallback) {
            // Empty JSON keeps the current settings. On an exception the assignment never happens,
            // so the previous settings remain; the message goes to errorCallback, or is dropped if
            // none was given.
            if (!string.IsNullOrEmpty(settingJson)) {
                try {
                    simpleBubbleSetting = SerializeUtility.SetClassFiledFromJson<SimpleBubbleSetting>(settingJson, simpleBubbleSetting);
                }
                catch (Exception ex) {
                    if (errorCallback != null) {
                        errorCallback(ex.Message);
                    }
                }
            }
        }

        // 3. 气泡显示设置定位
        public override void SetPosition(Vector2 headPoint, Vector2 size) {
            // TwoSide example: headPoint (500,400), size (200,100), offsetX 0.5 and offsetY 0.1
            // give left (450,390) and right (550,390), and both points share the lowered y.
            switch (ShowType) {
                case SimpleBubbleShowType.TopLeft:
                    ShowBubbuleTopLeft(headPoint);
                    break;
                case SimpleBubbleShowType.TwoSide:
                    Vector2 left = headPoint;
                    Vector2 right = headPoint;
                    left.x -= size.x * 0.5f * simpleBubbleSetting.offsetX;
                    left.y -= size.y * simpleBubbleSetting.offsetY;
                    right.x += size.x * 0.5f * simpleBubbleSetting.offsetX;
                    right.y = left.y;
                    ShowBubbleTwoSide(headPoint, left, right);
                    break;
            }
        }

        // 4. ShowContent 中调用SetPreferredSizeDelta 计算过渡sizedelta
        // refresh rt width height
        private void SetPreferredSizeDelta(Action onCompletedCallback = null) {
            // Empty text collapses the rect to zero and skips the callback, so the root keeps its
            // previous size.
            if (_contentText != null) {
                if (_contentText.text == string.Empty) {
                    _contentText.rectTransform.sizeDelta = Vector2.zero;
                } else {
                    var preferredWidth = _contentText.preferredWidth;
                    var preferredHeight = _contentText.preferredHeight;
                    _contentText.rectTransform.sizeDelta = new Vector2(preferredWidth, preferredHeight);
                    // The callback runs only if the preferred size, read again after the resize,
                    // still equals the values that were applied.
                    if (_contentText.preferredWidth == preferredWidth && _contentText.preferredHeight == preferredHeight) {
                        if (onCompletedCallback != null) {
                            onCompletedCallback();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The root takes the text rect's size with no padding added; this runs only after
        /// SetPreferredSizeDelta has set that size.
        /// </summary>
        private void RefreshBubbleSize() {
            float width = 0;
            width = _contentText.rectTransform.sizeDelta.x;
            var height = _contentText.rectTransform.sizeDelta.y;
            _rootRect.sizeDelta = new Vector2(width, height);
        }

    }
}
