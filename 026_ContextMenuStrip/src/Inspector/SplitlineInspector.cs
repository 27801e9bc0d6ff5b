/*
 * Binds the splitline section of the menu inspector to a ContextMenuContainer. That section has a
 * height field, a resource picker for the splitline image, and a colour swatch that opens the
 * shared colour picker. The constructor calls Bind once to attach listeners, and Active then loads
 * the stored height. The colour and sprite rows show only while the height is above zero. Showing
 * them refreshes the swatch and the path field from the container.
 */
using NAssetsDatabase.Control;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UICommon.Editor;
using Common;

namespace ContextMenuStrip.Inspector
{
    internal class SplitlineInspector
    {
        private readonly GameObject _insepctor;
        private readonly IColorPicker _colorPicker;
        private readonly ContextMenuContainer _menuStrip;
        /// <summary>
        /// Both are set only when the rows become visible, through ColorInspector and
        /// SourceImageInspector.
        /// </summary>
        private Image _sourceImage;
        private InputField _sourceImagePath;

        public SplitlineInspector(GameObject inspector, ContextMenuContainer menuStrip, IColorPicker colorPicker)
        {
            _insepctor = inspector;
            _menuStrip = menuStrip;
            _colorPicker = colorPicker;
            Bind();
        }

        private void Bind()
        {
            var inputfield = _insepctor.transform.Find("SplitlineHeight/Horizontal/InputField").GetComponent<InputField>();
            inputfield.onValueChanged.AddListener((val) =>
            {
                float height = 0f;
                // Text that does not parse, such as "" or "-", leaves the stored height unchanged;
                // invariant culture keeps "." as the decimal separator.
                if (!float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out height))
                    return;
                // A negative height is refused by writing the stored height back; setting the text
                // raises onValueChanged again with that valid value.
                if (height < 0.0f)
                {
                    inputfield.text = _menuStrip.SplitlineHeight.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    _menuStrip.SplitlineHeight = height;
                    // Example: 0 hides the colour and sprite rows, while 1 shows and refreshes
                    // them.
                    SetVisible(_menuStrip.SplitlineHeight > 0.0f);
                }
            });
            var sourceImage = _insepctor.transform.Find("SplitlineSprite/Horizontal/NResourcePicker").gameObject;
            // The binder reports a picked asset path or a discard, and both feed SetSourceImage.
            var imageBind = sourceImage.AddComponent<NAssetResBinder>();
            imageBind.SetTarget(_menuStrip);
            imageBind.OnBindEvent += OnBindEvent;
            imageBind.OnDiscardEvent += OnDiscardEvent;

            var colorPicker = _insepctor.transform.Find("SplitlineColor/Horizontal/ColorPicker/Bottom/ColorValue").GetComponent<Button>();
            colorPicker.onClick.AddListener(delegate ()
            {
                // SetColor receives the picked colour; the picker is then preset to the current
                // splitline colour.
                _colorPicker.Show(SetColor);
                _colorPicker.Color = _menuStrip.SplitlineColor;
            });
        }

        public void Active()
        {
            // The field is found again by path because Bind keeps no reference to it.
            var inputfield = _insepctor.transform.Find("SplitlineHeight/Horizontal/InputField").GetComponent<InputField>();
            inputfield.text = _menuStrip.SplitlineHeight.ToString(CultureInfo.InvariantCulture);
            SetVisible(_menuStrip.SplitlineHeight > 0.0f);
        }

        private void ColorInspector()
        {
            var splitlineColor = _insepctor.transform.Find("SplitlineColor/Horizontal/ColorPicker/");
            this._sourceImage = splitlineColor.Find("Bottom/ColorValue").GetComponent<Image>();
            _sourceImage.color = _menuStrip.SplitlineColor;
        }

        private void SetColor(Color color)
        {
            if (_menuStrip != null)
                _menuStrip.SplitlineColor = color;
            // The swatch is updated only once ColorInspector has cached it.
            if (_sourceImage != null)
                _sourceImage.color = color;
        }

        private void SourceImageInspector()
        {
            var sourceImage = _insepctor.transform.Find("SplitlineSprite/Horizontal/NResourcePicker").gameObject;
            this._sourceImagePath = sourceImage.GetComponentInChildren<InputField>();
            _sourceImagePath.text = _menuStrip.SplitlineSourceImage;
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
            if (_menuStrip != null)
                this._menuStrip.SplitlineSourceImage = path;
            this._sourceImagePath.text = path;
        }

        /// <summary>
        /// Hides or shows the colour and sprite rows together; only showing them reloads their
        /// values from the container.
        /// </summary>
        private void SetVisible(bool visible)
        {
            var colorInspector = _insepctor.transform.Find("SplitlineColor");
            var sprite = _insepctor.transform.Find("SplitlineSprite");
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
