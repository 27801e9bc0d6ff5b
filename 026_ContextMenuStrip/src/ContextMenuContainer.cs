using System;
using System.Collections.Generic;
using Autofac;
using Common._3dpControl;
using MeldeLor.UI.Creator.Creator;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace ContextMenuStrip
{
    /// <summary>
    /// A menu's frame ("Container" of a ContextMenuStrip, or a sub-menu): its rows (items, split lines, and for an
    /// item with a sub-menu that SubContextMenuContainer in its place) stack in "Context", Spacing apart, inside
    /// "Border" BorderWidth wide; the strip's rect (GetStripRecs) is sized to hold them. A new menu starts with
    /// DefaultItemCount items. A click on an item closes the menu: OnClose, or the menu above a sub-menu.
    /// </summary>
    internal class ContextMenuContainer : ContextMenuComponent
    {
        public const int DefaultItemCount = 2;

        private float _borderWidth = 1f;
        private Color _borderColor = new Color(0.8f, 0.8f, 0.8f, 1f);
        private string _borderSourceImage = string.Empty;
        private float _spacing;
        private float _itemHeight = 30f;
        private float _splitlineHeight = 1f;
        private Color _splitlineColor = new Color(0.85f, 0.85f, 0.85f, 1f);
        private string _splitlineSourceImage = string.Empty;

        private ImageControl.ImageControl _border;
        private Transform _context;

        [JsonIgnore]
        public List<ContextMenuComponent> Items { get; } = new List<ContextMenuComponent>();

        /// <summary>Called when an item of this menu (or of a sub-menu below it) is clicked.</summary>
        [JsonIgnore]
        public Action OnClose { get; set; }

        /// <summary>Raised when the menu's size changes.</summary>
        public event Action OnSizeChangeEvent;

        public float BorderWidth
        {
            get { return _borderWidth; }
            set { _borderWidth = Mathf.Max(0, value); Relayout(); }
        }

        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; _border.Color = value; }
        }

        public string BorderSourceImage
        {
            get { return _borderSourceImage; }
            set { _borderSourceImage = value ?? string.Empty; _border.SourceImage = _borderSourceImage; }
        }

        public float Spacing
        {
            get { return _spacing; }
            set { _spacing = value; Relayout(); }
        }

        /// <summary>The height of every item.</summary>
        public float ItemHeight
        {
            get { return _itemHeight; }
            set
            {
                _itemHeight = value;
                foreach (var item in Items)
                    if (!IsSplitline(item)) item.ItemStripHeight = value;
                Relayout();
            }
        }

        /// <summary>The height of every split line.</summary>
        public float SplitlineHeight
        {
            get { return _splitlineHeight; }
            set
            {
                _splitlineHeight = value;
                foreach (var item in Items)
                    if (IsSplitline(item)) item.ItemStripHeight = value;
                Relayout();
            }
        }

        public Color SplitlineColor
        {
            get { return _splitlineColor; }
            set
            {
                _splitlineColor = value;
                foreach (var item in Items)
                    if (IsSplitline(item)) ((ContextMenuSplitlineStrip)item).SetSpriteColor(value);
            }
        }

        public string SplitlineSourceImage
        {
            get { return _splitlineSourceImage; }
            set
            {
                _splitlineSourceImage = value ?? string.Empty;
                foreach (var item in Items)
                    if (IsSplitline(item)) ((ContextMenuSplitlineStrip)item).SetSpriteSource(_splitlineSourceImage);
            }
        }

        private static ContextMenuStripFactory Factory =>
            (ContextMenuStripFactory)DependencyInjection.Container.ResolveKeyed<IControlFactory>(ContextMenuStripInfo.ControlType);

        private static bool IsSplitline(ContextMenuComponent item)
        {
            return item.GetType() == typeof(ContextMenuSplitlineStrip);
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            _border = transform.Find("Border").GetComponent<ImageControl.ImageControl>();
            _border.Color = _borderColor;
            _context = transform.Find("Context");
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (Items.Count == 0)
                for (var i = 0; i < DefaultItemCount; i++) AddDefaultItem();
            Relayout();
        }

        /// <summary>The rect sized to the menu: the strip's for the top menu (the container is stretched over it).</summary>
        protected virtual RectTransform GetStripRecs()
        {
            return (RectTransform)transform.parent;
        }

        public ContextMenuComponent AddDefaultItem()
        {
            var item = Factory.CreateContextItemStrip(_context);
            item.Button.GetComponentInChildren<TextControl.TextControl>().Text = "菜单项" + (Items.Count + 1);
            return Add(item);
        }

        public ContextMenuComponent AddDefaultSplitline()
        {
            var line = Factory.CreateLineStripItem(_context);
            line.SetSpriteColor(_splitlineColor);
            if (_splitlineSourceImage.Length > 0) line.SetSpriteSource(_splitlineSourceImage);
            return Add(line);
        }

        private ContextMenuComponent Add(ContextMenuSplitlineStrip item)
        {
            item.ItemStripHeight = IsSplitline(item) ? _splitlineHeight : _itemHeight;
            var menuItem = item as ContextMenuItemStrip;
            if (menuItem != null) menuItem.OnAfterItemClickHandler = clicked => Close();
            Items.Add(item);
            item.Name = (IsSplitline(item) ? "ContextMenuSplitline" : "ContextMenuItem") + Items.Count;
            Relayout();
            return item;
        }

        /// <summary>Removes the row at index, with its sub-menu.</summary>
        public void Remove(int index)
        {
            var item = Items[index];
            Items.RemoveAt(index);
            var sub = item as SubContextMenuContainer;
            Destroy(sub != null ? sub.ItemUpLevel.gameObject : item.gameObject);
            Relayout();
        }

        /// <summary>Gives the item at index a sub-menu, which takes its place in Items.</summary>
        public SubContextMenuContainer CreteSubContextMenuStrip(int index)
        {
            var item = (ContextMenuItemStrip)Items[index];
            var sub = Factory.CreateSubContextMenuStrip(item);
            Items[index] = sub;
            return sub;
        }

        /// <summary>Removes the sub-menu at index; its item takes its place again.</summary>
        public void RemoveSubContextMenuStrip(int index)
        {
            var sub = (SubContextMenuContainer)Items[index];
            var item = sub.ItemUpLevel;
            item.SubMenuStrip = null;
            sub.DestroyContainer();
            Items[index] = item;
        }

        /// <summary>Shows or hides every sub-menu; toEdit places them beside their items without fitting the screen.</summary>
        public void ActiveItemSubMenuStrip(bool active, bool toEdit)
        {
            foreach (var item in Items) item.SetSubMenuStripActive(active, toEdit);
        }

        private void Close()
        {
            if (OnClose != null) OnClose();
            else transform.parent?.GetComponentInParent<ContextMenuContainer>()?.Close();
        }

        private void Relayout()
        {
            if (_context == null) return;
            var height = 2 * _borderWidth + Mathf.Max(0, Items.Count - 1) * _spacing;
            foreach (var item in Items) height += item.ItemStripHeight;
            _context.GetComponent<VerticalLayoutGroup>().spacing = _spacing;
            var contextRect = (RectTransform)_context;
            contextRect.offsetMin = new Vector2(_borderWidth, _borderWidth);
            contextRect.offsetMax = new Vector2(-_borderWidth, -_borderWidth);

            var size = new Vector2(ContextMenuCreatorBase.ItemWidth + 2 * _borderWidth, height);
            var strip = GetStripRecs();
            if (strip.sizeDelta == size) return;
            strip.sizeDelta = size;
            OnSizeChangeEvent?.Invoke();
        }
    }
}
