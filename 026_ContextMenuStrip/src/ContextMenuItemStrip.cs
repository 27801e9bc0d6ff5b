/*
 * A single clickable row of a pop-up menu, extending the divider row with a button, a shortcut
 * label, a left icon and an arrow that shows only when a child menu is attached. Awake finds the
 * child controls and wires the click and hover callbacks. Start pushes the three stored layouts
 * onto those children and supplies a default arrow sprite, while serialization copies the live
 * RectTransforms back into the layouts. Hovering, or a call to SetSubMenuStripActive, shows the
 * child menu at a position computed to keep it on screen.
 */
using Autofac;
using ButtonControl;
using Common;
using Common._3dpControl;
using ImageControl;
using Newtonsoft.Json;
using MeldeLor.UI;
using System;
using TextControl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ContextMenuStrip
{
    internal class ContextMenuItemStrip : ContextMenuSplitlineStrip
    {
        /// <summary>
        /// 按钮
        /// </summary>
        public ButtonControl.ButtonControl Button;

        /// <summary>
        /// Label beside the button text; its colour follows the button's colour transitions through
        /// OnTextColorChangeEvent.
        /// </summary>
        public TextControl.TextControl ShortcutText;

        /// <summary>
        /// 展开图标
        /// </summary>
        public ImageControl.ImageControl SubIcon;

        /// <summary>
        /// 快捷键文本布局
        /// </summary>
        private ControlLayout _shortcutTextLayout = new ControlLayout
        {
            LocalPosition = new Vector3(25, 2, 0),
            RectTransform = new ControlRectTransform
            {
                AnchorMax = new Vector2(0.5f, 0.5f),
                AnchorMin = new Vector2(0.5f, 0.5f),
                Pivot = new Vector2(0.5f, 0.5f),
                OffestMin = new Vector2(-25f, -8f),
                OffestMax = new Vector2(75, 12),
                Anchor3DPosition = new Vector3(25, 2, 0),
            }
        };
        /// <summary>
        /// Setting this property reapplies the layout at once, so it must not be assigned before
        /// ShortcutText is found in OnAwakeInitControls. The default offsets (-25,-8) to (75,12) on
        /// a centred anchor give a 100x20 box whose centre, (25,2), matches the stored
        /// Anchor3DPosition.
        /// </summary>
        public ControlLayout ShortcutTextLayout { get => _shortcutTextLayout; set { _shortcutTextLayout = value; RefreshLayout(ShortcutText.gameObject, value); } }

        /// <summary>
        /// 菜单图标布局
        /// </summary>
        private ControlLayout _menuIconLayout = new ControlLayout
        {
            LocalPosition = new Vector3(-80, 0, 0),
            RectTransform = new ControlRectTransform
            {
                AnchorMax = new Vector2(0.5f, 0.5f),
                AnchorMin = new Vector2(0.5f, 0.5f),
                Pivot = new Vector2(0.5f, 0.5f),
                OffestMin = new Vector2(-92f, -12f),
                OffestMax = new Vector2(-68, 12),
                Anchor3DPosition = new Vector3(-80, 0, 0),
            }
        };
        /// <summary>
        /// Drives ImageSprite, the row's left icon; the defaults (-92,-12) to (-68,12) give a 24x24
        /// box centred at (-80,0).
        /// </summary>
        public ControlLayout MenuIconLayoutLayout { get => _menuIconLayout; set { _menuIconLayout = value; RefreshLayout(ImageSprite.gameObject, value); } }

        /// <summary>
        /// 子菜单图标布局
        /// </summary>
        private ControlLayout _submenuIconLayout = new ControlLayout
        {
            LocalPosition = new Vector3(85, 0, 0),
            RectTransform = new ControlRectTransform
            {
                AnchorMax = new Vector2(0.5f, 0.5f),
                AnchorMin = new Vector2(0.5f, 0.5f),
                Pivot = new Vector2(0.5f, 0.5f),
                OffestMin = new Vector2(77, -8f),
                OffestMax = new Vector2(93, 8),
                Anchor3DPosition = new Vector3(85, 0, 0),
            }
        };
        /// <summary>
        /// Drives the arrow icon; the defaults (77,-8) to (93,8) give a 16x16 box centred at
        /// (85,0), on the right side of the row.
        /// </summary>
        public ControlLayout SubMenuIconLayoutLayout { get => _submenuIconLayout; set { _submenuIconLayout = value; RefreshLayout(SubIcon.gameObject, value); } }

        /// <summary>
        /// 刷新布局
        /// </summary>
        private void RefreshLayout(GameObject target, ControlLayout value)
        {
            // Copies every part of the layout onto the target. sizeDelta is written first and is
            // then overridden by the two offsets, which set size and position together.
            // anchoredPosition3D is written last, so its value decides where the box finally sits.
            target.transform.localPosition = value.LocalPosition;
            target.transform.localRotation = value.LocalRoation;
            target.transform.localScale = value.LocalScale;

            RectTransform rt = target.gameObject.GetComponent<RectTransform>();
            rt.anchorMin = value.RectTransform.AnchorMin;
            rt.anchorMax = value.RectTransform.AnchorMax;

            rt.sizeDelta = value.RectTransform.SizeDelta;
            rt.offsetMax = value.RectTransform.OffestMax;
            rt.offsetMin = value.RectTransform.OffestMin;

            rt.anchoredPosition3D = value.RectTransform.Anchor3DPosition;
        }

        /// <summary>
        /// 单击回调
        /// </summary>
        [JsonIgnore]
        public UnityEvent OnItemClick { get; set; } = new UnityEvent();

        /// <summary>
        /// Child menu object shown on hover; null means the row has no child menu.
        /// </summary>
        private GameObject _objSubMenuStrip = null;

        /// <summary>
        /// 子菜单
        /// </summary>
        [JsonIgnore]
        public GameObject SubMenuStrip
        {
            get
            {
                return _objSubMenuStrip;
            }
            set
            {
                // Assigning also toggles the arrow icon, so null hides it and any object shows it.
                _objSubMenuStrip = value;

                // 展开图标显示
                SetSubStripIconVisible(value != null);
            }
        }

        [JsonIgnore]
        public override bool HasSubMenuStrip
        {
            get => _objSubMenuStrip != null;
        }


        // 可用
        private bool _bEnable = true;

        public override bool IsEnable
        {
            get
            {
                return _bEnable;
            }

            set
            {
                // Disabling both stops the hover handlers from opening the child menu and makes
                // the Unity Button non-interactable, so clicks are ignored.
                _bEnable = value;

                Button button = Button.GetComponent<Button>();
                button.interactable = value;
            }
        }

        /// <summary>
        /// 选中后回调
        /// </summary>
        [JsonIgnore]
        public Action<ContextMenuItemStrip> OnAfterItemClickHandler { get; set; }

        /// <summary>
        /// 唤醒时
        /// </summary>
        protected override void OnAwake()
        {
            // The base call fetches ItemStrip and runs OnAwakeInitControls (this class's
            // override), so Button and the icons exist before the handlers below are attached.
            base.OnAwake();

            // Clearing the row's own click handler leaves Button.OnClick as the only click path
            // set here.
            ItemStrip.OnItemClickHandler = null;

            // Hover enter and exit show and hide the child menu.
            ItemStrip.OnItemPointerEnter = OnItemPointerEnterHandler;
            ItemStrip.OnItemPointerExit = OnItemPointerExitHandler;
        }

        
        protected override void OnAwakeInitControls()
        {
            // This override replaces the base lookup of a Splitline child; the row takes
            // ImageSprite from its Icon child instead. The button's colour transition is cast to
            // ButtonTextColor so the row can listen for text colour changes.
            Button = transform.Find("Button")?.GetComponent<ButtonControl.ButtonControl>();
            ((ButtonTextColor)Button.GetComponent<TextControlTransitionColor>()).OnTextColorChanged.AddListener(OnTextColorChangeEvent);

            ShortcutText = transform.Find("TextControl")?.GetComponent<TextControl.TextControl>();
            // Turns off raycasting on the shortcut label's Image, so pointer hits pass through it.
            ShortcutText.GetComponent<Image>().raycastTarget = false;

            ImageSprite = this.transform.Find("Icon").GetComponent<ImageControl.ImageControl>();
            SubIcon = transform.Find("IconSub")?.GetComponent<ImageControl.ImageControl>();
            // The arrow starts hidden until SubMenuStrip is assigned.
            this.SetSubStripIconVisible(false);

            Button.OnClick.AddListener(() =>
            {
                // OnItemClick runs first, then OnAfterItemClickHandler receives this row.
                OnItemClick?.Invoke();
                OnAfterItemClickHandler?.Invoke(this);
            });            
        }

        /// <summary>
        /// 启动时
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            // Self-assignment runs each setter, so the stored layouts, whether default or
            // deserialized, are applied to the child transforms.
            this.ShortcutTextLayout = this.ShortcutTextLayout;
            this.MenuIconLayoutLayout = this.MenuIconLayoutLayout;
            this.SubMenuIconLayoutLayout = this.SubMenuIconLayoutLayout;

            // Puts the button back at the row's origin.
            Button.transform.localPosition = Vector3.zero;
            // Only when no arrow sprite is set, this takes the UITriangle sprite from the built-in
            // resources that ContextMenuStrip's Awake initializes; Get returns null if that sprite
            // was not loaded.
            if (SubIcon.GetComponent<Image>().sprite == null)
            {
                SubIcon.GetComponent<Image>().sprite = DependencyInjection.Container.Resolve<IEBuiltinResources>().Get<Sprite>("UITriangle");
            }
        }

        /// <summary>
        /// 序列化回调
        /// </summary>
        public override void OnSerialize()
        {
            base.OnSerialize();
            // Rebuilds each layout from the live RectTransform so the current placement is kept;
            // the setters then reapply it.
            this.ShortcutTextLayout = new ControlLayout(ShortcutText.gameObject.GetComponent<RectTransform>());
            this.MenuIconLayoutLayout = new ControlLayout(ImageSprite.gameObject.GetComponent<RectTransform>());
            this.SubMenuIconLayoutLayout = new ControlLayout(SubIcon.gameObject.GetComponent<RectTransform>());
        }

        /// <summary>
        /// Mirrors the button's text colour onto the shortcut label for the Normal, Highlight,
        /// Disable and Pressed states; any other status leaves the label unchanged.
        /// </summary>
        private void OnTextColorChangeEvent(Color color, TranstionStaus status)
        {
            // normal，文字色
            if (status == TranstionStaus.Normal)
            {
                this.ShortcutText.Color = color;
            }
            else if (status == TranstionStaus.Highlight)
            {
                // highlight，文字色
                this.ShortcutText.Color = color;
            }
            else if (status == TranstionStaus.Disable)
            {
                // Disable，文字色
                this.ShortcutText.Color = color;
            }
            else if (status == TranstionStaus.Pressed)
            {
                // Pressed, 文字色
                this.ShortcutText.Color = color;
            }
        }


        /// <summary>
        /// Hides the arrow by disabling its Image rather than its GameObject, so the icon's
        /// transform and layout stay in place.
        /// </summary>
        private void SetSubStripIconVisible(bool visible)
        {
            SubIcon.GetComponent<Image>().enabled = visible;
        }

        private void OnItemPointerExitHandler()
        {
            // Runs only while the row is enabled, and hides the child menu when the pointer leaves
            // the row.
            if (_bEnable)
            {
                if (SubMenuStrip != null)
                {
                    SubMenuStrip?.SetActive(false);
                }
            }
        }

        private void OnItemPointerEnterHandler()
        {
            if (_bEnable)
            {
                // 现实子菜单
                if (SubMenuStrip != null)
                {
                    SubMenuStrip?.SetActive(true);

                    // Recomputed on each hover so the child menu follows the row's current screen
                    // position.
                    SubMenuStrip.transform.localPosition = this.CaculateSubStripPos();

                }
            }
        }

        /// <summary>
        /// 设置子菜单激活
        /// </summary>
        /// <param name="active"></param>
        /// <param name="toEdit"></param>
        public override void SetSubMenuStripActive(bool active, bool toEdit)
        {
            // toEdit chooses between the on-screen placement from CaculateSubStripPos and a fixed
            // placement at half the row width plus the container border, and half the row height
            // up. For example, a 200x30 row with a border of 2 gives (102,15).
            if (this.SubMenuStrip != null)
            {
                SubMenuStrip?.SetActive(active);
                if (active)
                {
                    if (active)
                    {
                        if (toEdit == false)
                        {
                            SubMenuStrip.transform.localPosition = CaculateSubStripPos();

                        }
                        else
                        {
                            RectTransform menuWidth = this.GetComponent<RectTransform>();
                            float borderWidth = this.transform.GetComponentInParent<ContextMenuContainer>().BorderWidth;
                            SubMenuStrip.transform.localPosition = new Vector3(menuWidth.rect.width * 0.5f + borderWidth, menuWidth.rect.height * 0.5f, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 计算子菜单位置
        /// </summary>
        /// <returns></returns>
        protected virtual Vector2 CaculateSubStripPos()
        {
            Vector2 targetPos = Vector2.zero;
            RectTransform itemRect = base.gameObject.GetComponent<RectTransform>();
            ContextMenuContainer container = this.transform.GetComponentInParent<ContextMenuContainer>();
            RectTransform containerRect = container.GetComponent<RectTransform>();

            // The child menu first goes to the right of the container, at half the container width
            // and half the row height. It is moved there now so that its world corners can be
            // measured.
            targetPos.x = containerRect.rect.width * 0.5f;
            targetPos.y = itemRect.rect.height * 0.5f;
            SubMenuStrip.transform.localPosition = new Vector3(targetPos.x, targetPos.y, 0);

            RectTransform subMenuRect = SubMenuStrip.GetComponent<RectTransform>();

            // 求值
            // 目标矩形的四个顶点
            // 3 左下角
            // 0 左上角
            // 1 右上角
            // 2 右下角
            var corners = new Vector3[4];

            Canvas canvas = this.transform.GetComponentInParent<ContextMenuStrip>().Canvas;
            subMenuRect.GetWorldCorners(corners);
            // Index 3 of GetWorldCorners is the bottom-right corner; it is converted to screen
            // pixels with the canvas camera.
            Vector2 bottomRightScreenPos = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, corners[3]);

            // If that corner is past the right edge, the menu flips to the left, and if it is
            // below the bottom, it is raised. Example: container width 200, row height 30 and a
            // 150x90 child give a default of (100,15); flipping gives x = -(100+150) = -250, and
            // raising gives y = 90 - 15 = 75.
            if(bottomRightScreenPos.x > Screen.width || bottomRightScreenPos.y < 0)
            {
                // 超出右侧范围
                if (bottomRightScreenPos.x > Screen.width)
                {
                    targetPos.x = -(containerRect.rect.width * 0.5f + subMenuRect.rect.width);
                }

                // 超出下侧范围
                if (bottomRightScreenPos.y <= 0)
                {
                    targetPos.y = subMenuRect.rect.height - itemRect.rect.height * 0.5f;
                }
            }

            // The child menu is left at the default position; callers assign the returned value.
            return targetPos;
        }
        



        public override void OnReset()
        {
            base.OnReset();
            // Fetches the button's label, including an inactive one.
            TextControl.TextControl textControl = Button.GetComponentInChildren<TextControl.TextControl>(true);

            var buttonColor = Button.GetComponent<TextControlTransitionColor>();

            // 可用到禁用
            if (_bEnable)
            {
                // Only when the row is enabled are both labels put back to the button's normal
                // colour; a disabled row keeps its current colours.
                textControl.SetTextColor(buttonColor.NormalColor);
                this.ShortcutText.SetTextColor(buttonColor.NormalColor);
            }
        }
    }
}
