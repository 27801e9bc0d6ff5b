/*
 * Binds the border section of the menu inspector to a ContextMenuContainer. That section has a
 * width field, a colour swatch that opens the shared colour picker, and a resource picker for the
 * border image. The constructor calls Bind once to attach listeners, and Active then copies the
 * stored width into the field. The colour and sprite rows show only while the width is above zero.
 * Showing them refills the swatch and the path field from the container.
 */
using Common;
using NAssetsDatabase.Control;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UICommon.Editor;

namespace ContextMenuStrip.Inspector
{
    internal class BorderInspector
    {
        private readonly GameObject _insepctor;
        private readonly IColorPicker _colorPicker;
        private readonly ContextMenuContainer _menuContainer;
        /// <summary>
        /// Both are set only when the rows become visible, through ColorInspector and
        /// SourceImageInspector.
        /// </summary>
        private Image _borderImage;
        private InputField _sourceImagePath;

        public BorderInspector(GameObject inspector, ContextMenuContainer container,
            IColorPicker colorPicker)
        {
            _insepctor = inspector;
            _menuContainer = container;
            _colorPicker = colorPicker;

            Bind();
        }
        private void Bind()
        {
            var inputfield = _insepctor.transform.Find("BorderWidth/Horizontal/InputField").GetComponent<InputField>();
            inputfield.onValueChanged.AddListener(val =>
            {
                float width = 0f;
                // Invariant culture makes "1.5" parse the same in any locale; text that does not
                // parse, such as "" or "-", is ignored and the container is left unchanged.
                if (!float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out width))
                {
                    return;
                }
                // A negative width is refused by writing the stored width back into the field;
                // setting the text raises onValueChanged again, this time with a valid value.
                if (width < 0.0f)
                {
                    inputfield.text = _menuContainer.BorderWidth.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    _menuContainer.BorderWidth = width;
                    // Example: 0 hides the colour and sprite rows, while 0.5 shows and refreshes
                    // them.
                    SetVisible(_menuContainer.BorderWidth > 0.0f);
                }
            });
            var colorPicker = _insepctor.transform.Find("BorderColor/Horizontal/ColorPicker/Bottom/ColorValue").GetComponent<Button>();
            colorPicker.onClick.AddListener(delegate ()
            {
                // SetBorderColor receives the picked colour; the picker is then preset to the
                // current border colour.
                _colorPicker.Show(SetBorderColor);
                _colorPicker.Color = _menuContainer.BorderColor;
            });

            // The binder reports a chosen asset path or a discard, and both feed SetSourceImage.
            var sourceImage = _insepctor.transform.Find("BorderSprite/Horizontal/NResourcePicker").gameObject.AddComponent<NAssetResBinder>();
            sourceImage.SetTarget(_menuContainer);
            sourceImage.OnBindEvent += OnBindEvent;
            sourceImage.OnDiscardEvent += OnDiscardEvent;
        }

        public void Active()
        {
            // The field is found again by path because Bind keeps no reference to it.
            var inputfield = _insepctor.transform.Find("BorderWidth/Horizontal/InputField").GetComponent<InputField>();
            inputfield.text = _menuContainer.BorderWidth.ToString(CultureInfo.InvariantCulture);
            SetVisible(_menuContainer.BorderWidth > 0.0f);
        }

        private void ColorInspector()
        {
            var borderColor = _insepctor.transform.Find("BorderColor/Horizontal/ColorPicker/");
            this._borderImage = borderColor.Find("Bottom/ColorValue").GetComponent<Image>();
            _borderImage.color = _menuContainer.BorderColor;
        }

        private void SetBorderColor(Color color)
        {
            // The swatch is updated only if ColorInspector has already cached it.
            if (_menuContainer != null)
                _menuContainer.BorderColor = color;
            if (_borderImage != null)
                _borderImage.color = color;
        }

        private void SourceImageInspector()
        {
            var sourceImage = _insepctor.transform.Find("BorderSprite/Horizontal/NResourcePicker").gameObject;
            this._sourceImagePath = sourceImage.GetComponentInChildren<InputField>();
            _sourceImagePath.text = _menuContainer.BorderSourceImage;
        }

        private void OnBindEvent(string path)
        {
            SetSourceImage(path);
        }

        private void OnDiscardEvent()
        {
            // Discarding stores an empty path on the container and in the field.
            SetSourceImage(string.Empty);
        }

        private void SetSourceImage(string path)
        {
            if (_menuContainer != null)
                this._menuContainer.BorderSourceImage = path;
            this._sourceImagePath.text = path;
        }

        /// <summary>
        /// Hides or shows the colour and sprite rows together; only showing them refreshes their
        /// contents from the container.
        /// </summary>
        private void SetVisible(bool visible)
        {
            var colorInspector = _insepctor.transform.Find("BorderColor");
            var sprite = _insepctor.transform.Find("BorderSprite");
            colorInspector.gameObject.SetActive(visible);
            sprite.gameObject.SetActive(visible);
            if (visible)
            {
                ColorInspector();
                SourceImageInspector();
            }
        }
    }
}
