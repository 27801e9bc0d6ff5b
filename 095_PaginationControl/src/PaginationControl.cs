/*
 * Wraps a Pagination component as an editable, serializable control by forwarding nearly every
 * property straight to it. OnAwake fetches that component and the font manager, which every
 * forwarding property and the Font setter rely on, so nothing may be read before it runs. Amount,
 * DisplayAmount and Cur are excluded from JSON, so the public mirror fields carry them instead:
 * OnSerialize copies the live values into the fields, and OnDeserialized writes them back. OnStart
 * makes sure both sprite assets exist and hides the Interactable setting of the previous and next
 * buttons the factory assigned.
 */
using Common._3dpControl;
using Inspector.UI;
using Newtonsoft.Json;
using MeldeLor.UI;
using UICommon.Fonts;
using UnityEngine;
using NAssetsDatabase;
using Autofac;
using ButtonControl;

namespace PaginationControl {
    public class PaginationControl : Control, IPaginationControl {
        [HideInInspector]
        public ButtonControl.ButtonControl BtnPre;
        [HideInInspector]
        public ButtonControl.ButtonControl BtnNxt;

        private Pagination _pagination;
        private IFontManager _fontManager;

        private AssetSprite _onSprite;
        private AssetSprite _offSprite;

        /// <summary>
        /// Serialized copies of Amount, DisplayAmount and Cur, kept in step only by RefreshData and
        /// read back in OnDeserialized.
        /// </summary>
        public int _amount;
        public int _displayAmount;
        public int _cur;

        public Pagination.CurPageChangedEvent OnCurPageChanged {
            get {
                return _pagination.OnCurPageChanged;
            }
            set {
                _pagination.OnCurPageChanged = value;
            }
        }

        public Pagination.Style Style {
            get {
                return _pagination.PageStyle;
            }
            set {
                _pagination.PageStyle = value;
            }
        }
        public Pagination.LayoutMode Layout {
            get {
                return _pagination.Layout;
            }
            set {
                _pagination.Layout = value;
            }
        }

        [JsonIgnore]
        [InspectorLabel("页总数")]
        public int Amount {
            get {
                return _pagination.Amount;
            }
            set {
                _pagination.Amount = value;
            }
        }

        [JsonIgnore]
        [InspectorLabel("显示页数")]
        public int DisplayAmount {
            get {
                return _pagination.DisplayAmount;
            }
            set {
                _pagination.DisplayAmount = value;
            }
        }

        [JsonIgnore]
        public int Cur {
            get {
                return _pagination.Cur;
            }
            set {
                _pagination.Cur = value;
            }
        }
        /// <summary>
        /// One-based view of the zero-based Cur for the inspector: Cur 0 shows as 1, and entering 3
        /// sets Cur to 2.
        /// </summary>
        [InspectorLabel("当前页")]
        [JsonIgnore]
        public int DisplayCur {
            get {
                return Cur + 1;
            }
            set {
                Cur = value - 1;
            }
        }

        [InspectorLabel("字体")]
        public string Font {
            get {
                // Falls back to the name "Arial" when no font is assigned or the font object has
                // been destroyed, since the Unity object test is false in both cases.
                return (_pagination.Font) ? _pagination.Font.name : "Arial";
            }
            set {
                // The name is resolved through the font manager, so this setter needs OnAwake to
                // have run first.
                _pagination.Font = _fontManager.GetFont(value);
            }
        }
        [InspectorLabel("字体样式")]
        public FontStyle FontStyle {
            get {
                return _pagination.FontStyle;
            }
            set {
                _pagination.FontStyle = value;
            }
        }
        [InspectorLabel("字号")]
        public int FontSize {
            get {
                // The cast to int makes the inspector edit a whole-number font size.
                return (int)_pagination.FontSize;
            }
            set {
                _pagination.FontSize = value;
            }
        }
        [InspectorLabel("文字颜色")]
        public Color FontColor {
            get {
                return _pagination.FontColor;
            }
            set {
                _pagination.FontColor = value;
            }
        }

        [InspectorLabel("选中图片")]
        public AssetSprite OnSprite {
            get {
                return _onSprite;
            }
            set {
                // The callback copies the asset's sprite into the Pagination whenever the asset is
                // applied, and Apply runs it once right away; a null value is stored but wires
                // nothing.
                _onSprite = value;
                _onSprite?.SetApplyCallback(gameObject, () => {
                    _pagination.OnSprite = _onSprite.Sprite;
                }, () => { });

                _onSprite?.Apply();
            }
        }
        [InspectorLabel("非选中图片")]
        public AssetSprite OffSprite {
            get {
                return _offSprite;
            }

            set {
                // Same wiring as OnSprite, but for the sprite of pages that are not selected.
                _offSprite = value;
                _offSprite?.SetApplyCallback(gameObject, () => {
                    _pagination.OffSprite = _offSprite.Sprite;
                }, () => { });

                _offSprite?.Apply();
            }
        }

        public Vector2 CellSize {
            get {
                return _pagination.CellSize;
            }
            set {
                _pagination.CellSize = value;
            }
        }
        public float Spacing {
            get {
                return _pagination.Spacing;
            }
            set {
                _pagination.Spacing = value;
            }
        }

        protected override void OnAwake() {
            base.OnAwake();
            // Must come before RefreshData, because every property RefreshData reads goes through
            // this component.
            _pagination = GetComponent<Pagination>();
            _fontManager = DependencyInjection.Container.Resolve<IFontManager>();

            RefreshData();
        }

        /// <summary>
        /// Snapshots the live values into the serialized fields; called on awake and before each
        /// save.
        /// </summary>
        private void RefreshData() {
            _amount = Amount;
            _displayAmount = DisplayAmount;
            _cur = Cur;
        }

        public override void OnSerialize() {
            base.OnSerialize();
            RefreshData();
        }

        public override void OnDeserialized() {
            base.OnDeserialized();

            // Restores the saved values into the Pagination, setting the current page after the
            // page counts.
            Amount = _amount;
            DisplayAmount = _displayAmount;
            Cur = _cur;
        }

        protected override void OnStart() {
            base.OnStart();
            // Replaces a missing asset with an empty one so that both sprite callbacks are always
            // registered.
            OffSprite = OffSprite ?? new AssetSprite();
            OnSprite = OnSprite ?? new AssetSprite();
            // BtnPre and BtnNxt are set by the factory's Mount; a control created any other way
            // leaves them null here.
            BtnPre.HideInspectorProperty("ControlSelectable/Interactable");
            BtnNxt.HideInspectorProperty("ControlSelectable/Interactable");
        }
    }
}
