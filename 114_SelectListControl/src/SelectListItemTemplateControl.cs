/*
 * Keeps the select list's item template in step with the editor. Init must be called first: it
 * stores the SelectList, creates the icon asset over the list's SelectIcon, and resolves the font
 * manager. Toggle must be assigned before OnStart, which subscribes to its background, sprite and
 * text-color events. From then on, toggle edits and the font and size methods all write into
 * SelectList.TemplateItem, so changes take effect on the template item rather than on this object.
 */
using MeldeLor.UI;
using UnityEngine;
using Tomato.Exceptions;
using Autofac;
using UICommon.Fonts;
using System;
using Common._3dpControl;
using UnityToggle;

namespace SelectListControl
{
    [Serializable]
    public class SelectListItemTemplateControl : Control
    {

        private SelectList _selectList;
        private IFontManager _fontManager;

        public UnityToggle.UnityToggle Toggle { get; set; }

        public SelectListIconAsset ItemIconAsset { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public SelectItem TemplateItem =>_selectList.TemplateItem;

        /// <summary>
        /// Every other member dereferences _selectList or ItemIconAsset, so Init has to run before
        /// any of them.
        /// </summary>
        public void Init(SelectList selectList)
        {
            _selectList = selectList;
            ItemIconAsset = new SelectListIconAsset(gameObject,selectList.SelectIcon);
            _fontManager = DependencyInjection.Container.Resolve<IFontManager>();
        }

        protected override void OnStart()
        {
            // Assigning this handler replaces any earlier one on the background image, while the
            // other two subscriptions are added alongside existing listeners.
            Toggle.BackgroundImageControl.OnSpritefinishLoad = OnNormalChanged;
            Toggle.ControlSelectable.OnSpriteValueChanged.AddListener(OnSpriteChanged);
            Toggle.TextSelectableColor.OnColorChangeEvent.AddListener(OnColorChanged);
        }

        public void SetFont(string fontName)
        {
            // Null or empty names are ignored, and so is a name the font manager cannot resolve;
            // the template keeps its current font in both cases.
            if (string.IsNullOrEmpty(fontName))
                return;

            var font = _fontManager.GetFont(fontName);
            if (font)
                _selectList.TemplateItem.Font = font;
        }

        public void OnSizeChanged(Vector2 size)
        {
            _selectList.TemplateItem.Size = size;
        }

        public void OnIconSizeChanged(Vector2 size)
        {
            _selectList.TemplateItem.IconSize = size;
        }

        public void OnNormalChanged(Sprite sprite)
        {
            _selectList.TemplateItem.NormalSprite = sprite;
        }
        
        public void OnSpriteChanged(Sprite sprite, TranstionStaus staus)
        {
            // Normal is not handled here because the normal sprite comes through OnNormalChanged;
            // any other status is ignored.
            switch (staus)
            {
                case TranstionStaus.Highlighted:
                    _selectList.TemplateItem.HighlightedSprite = sprite;
                    break;
                case TranstionStaus.Pressed:
                    _selectList.TemplateItem.PressedSprite = sprite;
                    break;
                case TranstionStaus.Disable:
                    _selectList.TemplateItem.DisabledSprite = sprite;
                    break;
            }
        }

        private void OnColorChanged(Color color, TranstionStaus staus)
        {
            // Each color goes to the matching template callback; a callback that is not set is
            // skipped by the null-conditional call.
            switch (staus)
            {
                case TranstionStaus.Normal:
                    _selectList.TemplateItem.OnNormalColorChanged?.Invoke(color);
                    break;
                case TranstionStaus.Highlighted:
                    _selectList.TemplateItem.OnHighlightedColorChanged?.Invoke(color);
                    break;
                case TranstionStaus.Pressed:
                    _selectList.TemplateItem.OnPressedColorChanged?.Invoke(color);
                    break;
                case TranstionStaus.Disable:
                    _selectList.TemplateItem.OnDisabledColorChanged?.Invoke(color);
                    break;
            }
        }

        public void OnFontChanged(string fontName)
        {
            SetFont(fontName);
        }


        public void OnFontStyleChanged(int fontStyle)
        {
            // The int is cast to Unity's FontStyle, so 0 gives Normal, 1 Bold, 2 Italic and 3
            // BoldAndItalic.
            _selectList.TemplateItem.FontStyle = (FontStyle)fontStyle;
        }

        public void OnFontSizeChanged(int fontSize)
        {
            _selectList.TemplateItem.FontSize = fontSize;
        }

    }

}
