/*
 * Drives a toggle made of a "Background" box with normal and gray checkmarks, a "Label" text and
 * an "Image", showing text or image content in a horizontal layout (box left) or a vertical one
 * (box centred on top). Initialize, run from Awake, finds the children by name and applies style,
 * layout and checkmark state. Layout captures reference sizes, then sets alignment, control
 * height, box rect and content insets, each step reading what earlier ones left. The gray mark
 * replaces the normal one while the toggle is on but not interactable.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace MeldeLor.UI
{

    public class CustomToggle : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
    {
        #region 字段

        /// <summary>
        /// 是否已初始化
        /// </summary>
        [NonSerialized]
        private bool _initialized = false;
        [SerializeField]
        [HideInInspector]
        private LayoutStyle _layoutStyle = LayoutStyle.Horizontal;

        [SerializeField]
        [HideInInspector]
        private Style _styleType = Style.Text;


        private TextSelectableColor _textColorTransition;

        /// <summary>
        /// 钩子
        /// </summary>
        [HideInInspector]
        public Image CheckImage;
        [HideInInspector]
        public Image CheckGrayImage;
        [HideInInspector]
        public Image Image;
        [HideInInspector]
        public Text Text;
        [HideInInspector]
        public Toggle Toggle;
        //局部钩子
        private RectTransform _backgroundRects;
        private RectTransform _textRects;
        private RectTransform _imageRects;

        /// <summary>
        /// Content inset and box size measured by UpdateHorizontalContextSize; a zero
        /// _backgroundSize means nothing has been captured yet.
        /// </summary>
        private Vector2 _contextOffset;
        private Vector2 _backgroundSize;

        /// <summary>
        /// Last seen value of IsToggleInteractableRefreshChange, compared in FixedUpdate so the
        /// checkmarks refresh only when it flips.
        /// </summary>
        private bool _bInteractableRefresh = true;

        #endregion

        #region UI Components

        public Style CurrentStyleType
        {
            get { return _styleType; }
            set
            {
                // Equal values return early; otherwise only UpdateStyle runs, and like the layout
                // setter it needs the references filled by Initialize.
                if (_styleType == value)
                {
                    return;
                }
                _styleType = value;

                UpdateStyle();
            }
        }

        public LayoutStyle CurrentLayoutStyle
        {
            get { return _layoutStyle; }
            set
            {
                if (_layoutStyle == value)
                    return;
                _layoutStyle = value;

                UpdateLayoutStyle();
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            UpdateToggleInteractable();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            UpdateToggleInteractable();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            UpdateToggleInteractable();
        }

        private void Awake()
        {
            Initialize();
        }
        #endregion


        public void Initialize()
        {
            // The guard makes repeated calls harmless, so callers may run this before Awake
            // without adding the value-changed listener twice.
            if (_initialized)
                return;
            _initialized = true;

            // Each Find expects this exact child name; a missing child makes Find return null and
            // the chained GetComponent throw.
            _backgroundRects = transform.Find("Background").GetComponent<RectTransform>();
            Image = transform.Find("Image").GetComponent<Image>();
            _imageRects = Image.GetComponent<RectTransform>();
            Image.color = new Color(Image.color.r, Image.color.g, Image.color.b, 1);

            Text = transform.Find("Label").GetComponent<Text>();
            _textRects = Text.GetComponent<RectTransform>();

            CheckImage = transform.Find("Background/Checkmark").GetComponent<Image>();
            // The gray mark is looked up as "CheckmarkGary", the name CustomToggleCreator gives it
            // during layout.
            CheckGrayImage = transform.Find("Background/CheckmarkGary").GetComponent<Image>();

            Toggle = transform.GetComponent<Toggle>();
            // Starts unchecked, with CheckImage as the graphic Toggle shows or fades for on and
            // off, and the box image as the transition target.
            Toggle.isOn = false;
            Toggle.graphic = CheckImage;
            Toggle.targetGraphic = transform.Find("Background").GetComponent<Image>();
            Toggle.onValueChanged.AddListener((bool result) => UpdateToggleInteractable());

            _textColorTransition = transform.GetComponent<TextSelectableColor>();
            _textColorTransition.TargetText = Text;

            // Seeded before the first FixedUpdate so the poll reacts only to later changes.
            _bInteractableRefresh = IsToggleInteractableRefreshChange();

            UpdateStyle();
            UpdateLayoutStyle();
            UpdateToggleInteractable();
        }

        public void UpdateToggleInteractable()
        {        
            // Example: with interactable false and isOn true, only the gray mark is active. Every
            // other combination activates the normal mark, whose visibility when off is left to
            // Toggle's own graphic fade.
            if (!Toggle.interactable && Toggle.isOn)
            {
                CheckImage.gameObject.SetActive(false);
                CheckGrayImage.gameObject.SetActive(true);
            }
            else
            {
                CheckImage.gameObject.SetActive(true);
                CheckGrayImage.gameObject.SetActive(false);
            }
        }


        private void FixedUpdate()
        {
            // Toggle raises no event when interactable changes, so the disabled-and-on state is
            // polled here on each physics step.
            var result = IsToggleInteractableRefreshChange();
            if (result != _bInteractableRefresh)
            {
                _bInteractableRefresh = result;
                UpdateToggleInteractable();
            }
        }

        private void UpdateStyle()
        {
            Text.gameObject.SetActive(_styleType == Style.Text);
            Image.gameObject.SetActive(_styleType == Style.Image);
        }

        private void UpdateLayoutStyle()
        {
            // Order matters: sizes are captured before any rect moves, and the control height is
            // set before the box and content rects are placed against it.
            UpdateHorizontalContextSize();
            SetTextAlignment();
            SetRecttransformSize();
            SetBackgroundLayout();
            SetTextOrImageLayout();
        }

        /// <summary>
        /// Captures reference sizes in horizontal layout, or once if none were captured yet; in
        /// vertical the last captured values stay in use. Example: 160 wide control, 135 wide label of 20 height gives offset
        /// (25, 20).
        /// </summary>
        private void UpdateHorizontalContextSize()
        {
            if (_layoutStyle == LayoutStyle.Horizontal || _backgroundSize == Vector2.zero)
            {
                _contextOffset = new Vector2(GetComponent<RectTransform>().rect.size.x - _textRects.rect.size.x, _textRects.rect.size.y);
                _backgroundSize = _backgroundRects.rect.size;
            }
        }

        #region private functions

        private bool IsToggleInteractableRefreshChange()
        {
            return !Toggle.interactable && Toggle.isOn;
        }


        /// <summary>
        /// Set aligment of text in vertical/horizontal
        /// </summary>
        private void SetTextAlignment()
        {
            // Vertical keeps the row but centres the text horizontally, so MiddleRight becomes
            // MiddleCenter. Horizontal moves centred or right text to the left, so UpperCenter
            // becomes UpperLeft. Already-centred text in vertical and left text in horizontal stay
            // untouched.
            if (_layoutStyle == LayoutStyle.Vertical)
            {
                if (Text.alignment == TextAnchor.LowerLeft
                    || Text.alignment == TextAnchor.LowerRight)
                    Text.alignment = TextAnchor.LowerCenter;

                else if (Text.alignment == TextAnchor.MiddleLeft
                    || Text.alignment == TextAnchor.MiddleRight)
                    Text.alignment = TextAnchor.MiddleCenter;

                else if (Text.alignment == TextAnchor.UpperLeft
                    || Text.alignment == TextAnchor.UpperRight)
                    Text.alignment = TextAnchor.UpperCenter;
            }
            else
            {
                if (Text.alignment == TextAnchor.LowerCenter
                   || Text.alignment == TextAnchor.LowerRight)
                    Text.alignment = TextAnchor.LowerLeft;

                else if (Text.alignment == TextAnchor.MiddleCenter
                    || Text.alignment == TextAnchor.MiddleRight)
                    Text.alignment = TextAnchor.MiddleLeft;

                else if (Text.alignment == TextAnchor.UpperCenter
                    || Text.alignment == TextAnchor.UpperRight)
                    Text.alignment = TextAnchor.UpperLeft;
            }
        }

        /// <summary>
        /// Set the size of the current control
        /// </summary>
        private void SetRecttransformSize()
        {
            var rectTransform = GetComponent<RectTransform>();
            // Text style uses the label height and any other style the image height, and vertical
            // adds the box height. Example: a 20-high label and a 20-high box give 40 in vertical
            // and 20 in horizontal, with the width unchanged.
            var size = _styleType == Style.Text ?
                _textRects.rect.height :
                _imageRects.rect.height;

            rectTransform.sizeDelta = _layoutStyle == LayoutStyle.Vertical ?
                        new Vector2(rectTransform.sizeDelta.x, size + _backgroundRects.rect.height) :
                        new Vector2(rectTransform.sizeDelta.x, size);
        }

        /// <summary>  
        /// set background layout  
        /// </summary>  
        private void SetBackgroundLayout()
        {
            // Anchored to the top-left corner, so the offsets below are measured from there, with
            // y going down.
            _backgroundRects.anchorMax = _backgroundRects.anchorMin = new Vector2(0, 1);//set anchors  
            if (_layoutStyle == LayoutStyle.Horizontal)
            {
                //place it left side  
                _backgroundRects.offsetMin = new Vector2(0, -_backgroundSize.y);
                _backgroundRects.offsetMax = new Vector2(_backgroundSize.x, 0);
            }
            else
            {
                // Example: a 160-wide control and a 20-wide box give centerX 80, so the box spans
                // x 70 to 90.
                float centerX = GetComponent<RectTransform>().rect.size.x * 0.5f;
                //place it on top  
                _backgroundRects.offsetMin = new Vector2(centerX - _backgroundSize.x * 0.5f, -_backgroundSize.y);
                _backgroundRects.offsetMax = new Vector2(centerX + _backgroundSize.x * 0.5f, 0);
            }
        }

        /// <summary>
        /// set text/image layout
        /// </summary>
        private void SetTextOrImageLayout()
        {
            SetContextOffset(_textRects);
            SetContextOffset(_imageRects);
        }

        private void SetContextOffset(RectTransform rects)
        {
            // The absolute values keep the insets positive even when the captured label was wider
            // than the control.
            float offsetX = Mathf.Abs(_contextOffset.x);
            float offsetY = Mathf.Abs(_contextOffset.y);

            if (_layoutStyle == LayoutStyle.Horizontal)
            {
                rects.anchorMin = Vector2.zero;
                rects.anchorMax = Vector2.one;
                // In horizontal layout the content stretches over the control with its left edge
                // pushed right by offsetX, for example by 25 with the captured offset (25, 20).
                rects.offsetMin = new Vector2(offsetX, 0);
                rects.offsetMax = Vector2.zero;
            }
            else
            {
                rects.anchorMin = Vector2.zero;
                rects.anchorMax = Vector2.one;
                // In vertical layout half the inset goes on each side and the top is lowered by
                // the captured label height. With offset (25, 20) that gives 12.5 left and right
                // and 20 from the top, leaving room for the box above.
                rects.offsetMin = new Vector2(offsetX * 0.5f, 0);
                rects.offsetMax = new Vector2(-offsetX * 0.5f, -offsetY);
            }
        }
        #endregion

        public enum Style
        {
            Text,
            Image,
            // 053's radio starts with it: neither the label nor the image shows, only the box
            Unchecked
        }

        public enum LayoutStyle
        {
            Horizontal,
            Vertical
        }

    }
}
