/*
 * Runtime behaviour for a tooltip bubble built by PopoverCreator. Awake finds the child objects by
 * name, wires the OK button, then applies the stored style, arrow side and text. After that,
 * setting Context, ArrowPosition or PopoverStyle updates the visuals at once. The Default style is
 * a small centred text; any other style shows an icon, left-aligned text and an OK button, which
 * destroys the whole popover when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class Popover : MonoBehaviour
    {
        private string _content = "这是tips的内容";
        /// <summary>
        /// These backing values are applied in Awake, so any change made before Awake takes effect
        /// when it runs.
        /// </summary>
        private PopoverStyle _popoverStyle = PopoverStyle.Default;
        private PositionType _arrowPosition = PositionType.Bottom;

        public string Context
        {
            get { return this._content; }
            set
            {
                this._content = value;
                this.SetText(this._content);
            }
        }

        public PositionType ArrowPosition
        {
            get { return this._arrowPosition; }
            set
            {
                this._arrowPosition = value;
                this.SetArrowPosition(this._arrowPosition);
            }
        }

        public PopoverStyle PopoverStyle
        {
            get { return this._popoverStyle; }
            // Setting the current style again does nothing and raises no event; SetStyle stores
            // the new value itself.
            set
            {
                if (this._popoverStyle != value)
                    this.SetStyle(value);
            }
        }

        /// <summary>
        /// Replaced with a new, empty event in Awake, so listeners must be added after Awake.
        /// </summary>
        public PopoverStyleChangedEvent OnPopoverStyleChanged;
        public Image BackgroundImage;
        public RectTransform Container;
        public Image ArrowImage;
        public Text ContextText;
        public Image IconImage;
        public Button OkButton;

        #region 初始化

        private void Awake()
        {
            this.OnPopoverStyleChanged = new PopoverStyleChangedEvent();
            // The child references must be found before the three setters below, which all use
            // them.
            this.Assignment();
            this.SetStyle(this._popoverStyle);
            this.SetArrowPosition(this._arrowPosition);
            this.SetText(this._content);
        }

        private void SetStyle(PopoverStyle style)
        {
            this._popoverStyle = style;
            // Default size matches the root size PopoverCreator gives, 176 by 46.
            Vector2 sizeDelta = new Vector2(176, 46);
            RectTransform contextRectTransform = this.ContextText.GetComponent<RectTransform>();

            switch (style)
            {
                case PopoverStyle.Default:
                    contextRectTransform.offsetMin = Vector2.zero;
                    this.IconImage.gameObject.SetActive(false);
                    this.OkButton.gameObject.SetActive(false);
                    this.ContextText.alignment = TextAnchor.MiddleCenter;
                    break;
                default:
                    // The 16-unit left inset clears the 16 by 16 icon that PopoverCreator places
                    // at the container's top left.
                    contextRectTransform.offsetMin = new Vector2(16, 0);
                    this.IconImage.gameObject.SetActive(true);
                    this.OkButton.gameObject.SetActive(true);
                    this.ContextText.alignment = TextAnchor.UpperLeft;
                    sizeDelta = new Vector2(266, 86);
                    break;
            }

            (this.transform as RectTransform).sizeDelta = sizeDelta;
            // When called from Awake the event was just created, so no listener receives this
            // first call.
            this.OnPopoverStyleChanged?.Invoke(style);
        }

        /// <summary>
        /// Depends on the names PopoverCreator uses: PopoverTip, then Background, Arrow and
        /// Container under it, with Context, Icon and OkButton inside Container.
        /// </summary>
        private void Assignment()
        {
            Transform container = this.transform.Find("PopoverTip");
            this.BackgroundImage = container.Find("Background").GetComponent<Image>();
            this.ArrowImage = container.Find("Arrow").GetComponent<Image>();
            this.Container = container.Find("Container") as RectTransform;
            this.ContextText = this.Container.transform.Find("Context").GetComponent<Text>();
            this.IconImage = this.Container.transform.Find("Icon").GetComponent<Image>();
            this.OkButton = this.Container.transform.Find("OkButton").GetComponent<Button>();

            // Clearing first keeps a second call from registering OkButtonClick twice.
            this.OkButton.onClick.RemoveAllListeners();
            this.OkButton.onClick.AddListener(this.OkButtonClick);
        }
        #endregion

        private void OkButtonClick()
        {
            Destroy(this.gameObject);
        }

        private void SetText(string context)
        {
            this.ContextText.text = context;
        }

        private void SetArrowPosition(PositionType positionType)
        {
            // With no arrow image the call returns before changing anything.
            if (!this.ArrowImage)
                return;

            RectTransform arrowRectTransform = this.ArrowImage.rectTransform;
            Vector3 euler = arrowRectTransform.transform.localEulerAngles;
            // Without a background sprite the border is taken as 1 on every side.
            Vector4 border = Vector4.one;
            if (this.BackgroundImage.sprite)
                border = this.BackgroundImage.sprite.border;

            // Each case anchors the arrow to the middle of one edge, pushes it out by half its
            // height, pulls it back by a border value, and turns it so it points outward. A side
            // outside these four leaves the arrow unchanged.
            switch (positionType)
            {
                case PositionType.Top:
                    arrowRectTransform.pivot = new Vector2(0.5f, 0.5f);
                    arrowRectTransform.anchorMin = new Vector2(0.5f, 1);
                    arrowRectTransform.anchorMax = new Vector2(0.5f, 1);
                    // Example with a 13 by 7 arrow and border 1: y = 7 × 0.5 − 1 = 2.5, just above
                    // the top edge, turned 180 degrees.
                    arrowRectTransform.anchoredPosition = new Vector2(0, arrowRectTransform.sizeDelta.y * 0.5f - border.y);
                    arrowRectTransform.localRotation = Quaternion.Euler(euler.x, euler.y, 180);
                    break;
                case PositionType.Bottom:
                    arrowRectTransform.pivot = new Vector2(0.5f, 0.5f);
                    arrowRectTransform.anchorMin = new Vector2(0.5f, 0);
                    arrowRectTransform.anchorMax = new Vector2(0.5f, 0);
                    arrowRectTransform.anchoredPosition = new Vector2(0, -arrowRectTransform.sizeDelta.y * 0.5f + border.w);
                    arrowRectTransform.localRotation = Quaternion.Euler(euler.x, euler.y, 0);
                    break;
                case PositionType.Right:
                    arrowRectTransform.pivot = new Vector2(0.5f, 0.5f);
                    arrowRectTransform.anchorMin = new Vector2(1, 0.5f);
                    arrowRectTransform.anchorMax = new Vector2(1, 0.5f);
                    // Uses the height again because after a 90-degree turn the arrow's height lies
                    // along the x axis; with 7 and border 1 it sits 2.5 right of the edge.
                    arrowRectTransform.anchoredPosition = new Vector2(arrowRectTransform.sizeDelta.y * 0.5f - border.x, 0);
                    arrowRectTransform.localRotation = Quaternion.Euler(euler.x, euler.y, 90);
                    break;
                case PositionType.Left:
                    arrowRectTransform.pivot = new Vector2(0.5f, 0.5f);
                    arrowRectTransform.anchorMin = new Vector2(0, 0.5f);
                    arrowRectTransform.anchorMax = new Vector2(0, 0.5f);
                    arrowRectTransform.anchoredPosition = new Vector2(-arrowRectTransform.sizeDelta.y * 0.5f + border.z, 0);
                    arrowRectTransform.localRotation = Quaternion.Euler(euler.x, euler.y, 270);
                    break;
            }
        }
    }
}
