/*
 * Drives a rich-text toolbar. It looks up Unity UI controls under the transform given to the
 * constructor, wires their events, and forwards each choice to the current IRichText target.
 * UpdateUi copies an IRichTextInfo back onto the controls. Initialization must run before
 * UpdateUi, AddFont or RemoveFont, because the control fields stay null until then. Toggle state
 * lives in each button's "Check" child being active, font dropdown indices map onto _fontNames,
 * and _uiUpdating stops the dropdown callbacks from echoing values that UpdateUi writes.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MeldeLor.UI.TextEditor.Interface;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI.TextEditor
{
    public class RichTextEditor : IFontMgr
    {
        #region Panel Control

        /// <summary>
        /// True only inside UpdateUi. Setting Dropdown.value to a different index raises
        /// onValueChanged, so FontChanged and FontSizeChanged return early instead of sending the
        /// shown font back to RichText.
        /// </summary>
        private bool _uiUpdating = false;

        /// <summary>
        /// Target for every edit. Each forward uses ?., so while this is null (also after Release)
        /// the controls still change but nothing is applied.
        /// </summary>
        public IRichText RichText { get; set; }

        #endregion

        #region UI(Declaration)

        private Dropdown _fontDropdown;
        private Dropdown _fontSizeDropdown; 
        private Button _bold;
        private GameObject _boldCheck;
        private Button _italic;
        private GameObject _italicCheck;
        private Button _underline;
        private GameObject _underlineCheck;
        private Button _strike;
        private GameObject _strikeCheck;
        private Button _textColor;
        private Button _textColorPicker;
        private Image _textColorImage;
        private Button _textBgColor;
        private Button _textBgColorPicker;
        private Image _textBgColorImage;
        private Button _hyperlink;
        private GameObject _hyperlinkCheck;
        private Dropdown _charSpacingDropdown;
        private Button _supMark;
        private GameObject _supmarkCheck;
        private Button _subMark;
        private GameObject _submarkCheck;

        private ColorPickerBehavior _colorPickerBehavior;
        private HyperlinkBehaviour _hyperlinkBehaviour;
        private readonly Transform _mainPanelTransform;

        #endregion

        /// <summary>
        /// Option order of the font dropdown. The same index picks the same font here and in the
        /// dropdown. AddFont keeps the list free of duplicates.
        /// </summary>
        private readonly List<string> _fontNames;

        public RichTextEditor(Transform textEditor)
        {
            _fontNames = new List<string>();
            _mainPanelTransform = textEditor;
        }

        /// <summary>
        /// Paths are relative to the root transform. A missing child makes Find return null, and
        /// the chained GetComponent call then throws.
        /// </summary>
        public void Initialization()
        {
            _fontDropdown = _mainPanelTransform.Find("Top/Font").GetComponent<Dropdown>();
            _fontDropdown.onValueChanged.AddListener(FontChanged);

            _fontSizeDropdown = _mainPanelTransform.Find("Top/FontSize").GetComponent<Dropdown>();
            foreach (var fontSize in TextEditorDefine.FontSizes)
            {
                var op = new Dropdown.OptionData { text = fontSize.ToString(CultureInfo.InvariantCulture) };
                _fontSizeDropdown.options.Add(op);
            }
            // The default size is set before the listener is attached, so setup itself never calls
            // SetFontSize.
            _fontSizeDropdown.value = TextEditorDefine.DefaultFontSizeIndex;
            _fontSizeDropdown.onValueChanged.AddListener(FontSizeChanged);

            _bold = _mainPanelTransform.Find("Top/Group/Bold").GetComponentInChildren<Button>();
            _bold.onClick.AddListener(SetBold);
            _boldCheck = _bold.transform.Find("Check").gameObject;

            _italic = _mainPanelTransform.Find("Top/Group/Italic").GetComponentInChildren<Button>();
            _italic.onClick.AddListener(SetItalic);
            _italicCheck = _italic.transform.Find("Check").gameObject;

            _underline = _mainPanelTransform.Find("Top/Group/Underline").GetComponentInChildren<Button>();
            _underline.onClick.AddListener(SetUnderline);
            _underlineCheck = _underline.transform.Find("Check").gameObject;
            
            _strike = _mainPanelTransform.Find("Top/Group/Strike").GetComponentInChildren<Button>();
            _strike.onClick.AddListener(SetStrike);
            _strikeCheck = _strike.transform.Find("Check").gameObject;

            _colorPickerBehavior = _mainPanelTransform.Find("ColorPicker").gameObject.AddComponent<ColorPickerBehavior>();

            _textColor = _mainPanelTransform.Find("Top/TextColor/TextColorSetter").GetComponent<Button>();
            // The setter button reapplies the colour last shown on its swatch. The closure reads
            // _textColorImage at click time, so assigning that field a few lines later is fine.
            _textColor.onClick.AddListener(() => 
            {
                var col = _textColorImage.color;
                ApplyTextColor(col);
            });
            _textColorImage = _textColor.transform.GetChild(0).GetComponent<Image>();
            _textColorPicker = _mainPanelTransform.Find("Top/TextColor/TextColorPicker").GetComponent<Button>();
            _textColorPicker.onClick.AddListener(() => 
            {
                ShowColorPicker(_textColorPicker);
            });

            _textBgColor = _mainPanelTransform.Find("Top/TextBgColor/TextBackgroundColorSetter").GetComponent<Button>();
            _textBgColor.onClick.AddListener(() => 
            {
                var col = _textBgColorImage.color;
                ApplyTextBgColor(col);
            }); 
            _textBgColorImage = _textBgColor.transform.GetChild(0).GetComponent<Image>();
            _textBgColorPicker = _mainPanelTransform.Find("Top/TextBgColor/TextBackgroundColorPicker").GetComponent<Button>();
            _textBgColorPicker.onClick.AddListener(() => 
            {
                ShowColorPicker(_textBgColorPicker);
            });
            
            _hyperlinkBehaviour = _mainPanelTransform.Find("HyperlinkPanel").gameObject.AddComponent<HyperlinkBehaviour>();
            _hyperlink = _mainPanelTransform.Find("Buttom/Hyperlink").GetComponentInChildren<Button>();
            _hyperlink.onClick.AddListener(ShowHyperlinkPanel);
            _hyperlinkCheck = _hyperlink.transform.Find("Check").gameObject;

            _charSpacingDropdown = _mainPanelTransform.Find("Buttom/Charspacing").GetComponent<Dropdown>();
            foreach (var spacing in TextEditorDefine.CharSpacings)
            {
                var op = new Dropdown.OptionData { text = spacing.ToString(CultureInfo.InvariantCulture) };
                _charSpacingDropdown.options.Add(op);
            }
            // Selecting the first spacing before attaching the listener means CharSpacingChanged
            // is not called during setup.
            _charSpacingDropdown.value = 0;
            _charSpacingDropdown.onValueChanged.AddListener(CharSpacingChanged);
            
            _supMark = _mainPanelTransform.Find("Buttom/SupMark").GetComponentInChildren<Button>();
            _supMark.onClick.AddListener(SetSup);
            _supmarkCheck = _supMark.transform.Find("Check").gameObject;

            _subMark = _mainPanelTransform.Find("Buttom/SubMark").GetComponentInChildren<Button>();
            _subMark.onClick.AddListener(SetSub);
            _submarkCheck = _subMark.transform.Find("Check").gameObject;
        }

        /// <summary>
        /// Detaches the font and font-size dropdown listeners and drops the target. Button handlers
        /// stay attached but reach no text once RichText is null.
        /// </summary>
        public void Release()
        {
            _fontDropdown.onValueChanged.RemoveAllListeners();
            _fontSizeDropdown.onValueChanged.RemoveAllListeners();
            RichText = null;
        }

        /// <summary>
        /// A null info is ignored. A font or size not found in the lists gives IndexOf -1, and that
        /// dropdown keeps its current value. For example, a size missing from FontSizes leaves the
        /// size dropdown unchanged.
        /// </summary>
        public void UpdateUi(IRichTextInfo info)
        {
            if(null == info)
                return;
            
            _uiUpdating = true;

            var font = _fontNames.IndexOf(info.Font);
            if (font >= 0) _fontDropdown.value = font;
            
            var fontSize = TextEditorDefine.FontSizes.ToList().IndexOf(info.FontSize);
            if (fontSize >= 0) _fontSizeDropdown.value = fontSize;
            
            _boldCheck.SetActive(info.IsBold);
            _italicCheck.SetActive(info.IsItalic);
            _underlineCheck.SetActive(info.IsUnderline);
            _strikeCheck.SetActive(info.IsStrike);
            _supmarkCheck.SetActive(info.IsSupMark);
            _submarkCheck.SetActive(info.IsSubMark);
            _hyperlinkCheck.SetActive(info.IsHyperlink);
            
            _uiUpdating = false;
        }

        /// <summary>
        /// Null, empty or already-listed names are ignored. Otherwise the name is appended and the
        /// dropdown rebuilt with the current selection kept where possible.
        /// </summary>
        public void AddFont(string fontName)
        {
            if (string.IsNullOrEmpty(fontName) || _fontNames.Contains(fontName)) 
                return;

            _fontNames.Add(fontName);
            ResetFontDropdown();
        }

        /// <summary>
        /// Unknown or empty names are ignored. If the removed font was selected, the rebuild falls
        /// back to index 0.
        /// </summary>
        public void RemoveFont(string fontName)
        {
            if (string.IsNullOrEmpty(fontName) || !_fontNames.Contains(fontName)) 
                return;

            _fontNames.Remove(fontName);
            ResetFontDropdown();
        }

        private void FontChanged(int index)
        {
            if (_uiUpdating)
            {
                return;
            }

            // The index is valid for _fontNames because ResetFontDropdown builds the options from
            // that list in the same order.
            var fontName = _fontNames[index];
            RichText?.SetFont(fontName);
        }

        /// <summary>
        /// Rebuilds the options from _fontNames and keeps the selection by matching the old caption
        /// text. For example, with fonts [A, B], caption "B" and AddFont("C"), the rebuilt list is
        /// [A, B, C] and index 1 is selected again.
        /// </summary>
        private void ResetFontDropdown()
        {
            // The caption is read before ClearOptions, which resets the selection and the shown
            // caption.
            var caption = _fontDropdown.captionText.text;
            _fontDropdown.ClearOptions();
            // The listener is off while the value is restored, so rebuilding never calls SetFont
            // on the target.
            _fontDropdown.onValueChanged.RemoveListener(FontChanged);
            _fontDropdown.AddOptions(_fontNames);
            // This fallback is used when the caption is empty or no longer names a listed font.
            int index = 0;
            if (!string.IsNullOrEmpty(caption))
            {
                for (int i = 0; i < _fontNames.Count; ++i)
                {
                    if (caption == _fontNames[i])
                    {
                        index = i;
                        break;
                    }
                }
            }
            _fontDropdown.value = index;
            _fontDropdown.onValueChanged.AddListener(FontChanged);
        }

        private void FontSizeChanged(int index)
        {
            if (_uiUpdating)
            {
                return;
            }

            // The index maps into FontSizes because Initialization added one option per size in
            // that order.
            var fontSize = TextEditorDefine.FontSizes[index];
            RichText?.SetFontSize(fontSize);
        }

        /// <summary>
        /// Flips the Check object and then reads the flag back, so the value sent to RichText
        /// matches what the button shows.
        /// </summary>
        private void SetBold()
        {
            _boldCheck.SetActive(!_boldCheck.activeInHierarchy);
            RichText?.SetBold(_boldCheck.activeInHierarchy);
        }

        private void SetItalic()
        {
            _italicCheck.SetActive(!_italicCheck.activeInHierarchy);
            RichText?.SetItalic(_italicCheck.activeInHierarchy);
        }

        private void SetUnderline()
        {
            _underlineCheck.SetActive(!_underlineCheck.activeInHierarchy);
            RichText?.SetUnderline(_underlineCheck.activeInHierarchy);
        }

        private void SetStrike()
        {
            _strikeCheck.SetActive(!_strikeCheck.activeInHierarchy);
            RichText?.SetStrike(_strikeCheck.activeInHierarchy);
        }

        /// <summary>
        /// One colour picker serves both text and background. Clearing its listeners first makes
        /// picks reach only the caller's apply method. The picker is then reparented under the
        /// caller and offset left by half its width and down by half its height plus 20. For
        /// example, a 200x160 picker lands at (-100, -100, 0).
        /// </summary>
        private void ShowColorPicker(Button caller)
        {
            _colorPickerBehavior.OnColorValueChange.RemoveAllListeners();
            if (caller == _textColorPicker)
            {
                _colorPickerBehavior.OnColorValueChange.AddListener(ApplyTextColor);
            }
            else if (caller == _textBgColorPicker)
            {
                _colorPickerBehavior.OnColorValueChange.AddListener(ApplyTextBgColor);
            }
            _colorPickerBehavior.gameObject.SetActive(true);
            _colorPickerBehavior.transform.SetParent(caller.gameObject.transform);
            var rectTransform = _colorPickerBehavior.GetComponent<RectTransform>();
            rectTransform.anchoredPosition3D = new Vector3(-rectTransform.sizeDelta.x / 2, -(rectTransform.sizeDelta.y / 2 + 20), 0);
        }

        /// <summary>
        /// Color.clear is swapped for opaque dark gray (50, 50, 50, 255) before both the swatch and
        /// the target receive it. The swatch keeps the colour so the setter button can reapply it.
        /// </summary>
        private void ApplyTextColor(Color color)
        {
            if (color == Color.clear)
                color = new Color32(50, 50, 50, 255);

            _textColorImage.color = color;
            RichText?.SetFontColor(color);
        }

        /// <summary>
        /// The swatch takes the colour as is, but Color.clear removes the background on the target
        /// rather than setting a transparent one.
        /// </summary>
        private void ApplyTextBgColor(Color color)
        {
            _textBgColorImage.color = color;
            if (color == Color.clear)
                RichText?.UnBackgroundColor();
            else
                RichText?.SetBackgroundColor(color);
        }

        /// <summary>
        /// The panel opens with the target's current link, or empty without a target. Both
        /// callbacks are assigned with =, replacing any earlier handlers, so live typing and
        /// finishing the edit both go through OnHyperlink.
        /// </summary>
        private void ShowHyperlinkPanel()
        {
            _hyperlinkBehaviour.gameObject.SetActive(true);
            _hyperlinkBehaviour.Text = GetHyperlink();
            _hyperlinkBehaviour.OnHyperlinkChanged = OnHyperlink;
            _hyperlinkBehaviour.OnHyperlinkEndEdit = OnHyperlink;
        }

        private string GetHyperlink()
        {
            return RichText == null ? string.Empty : RichText.GetHyperlink();
        }

        private void OnHyperlink(string link)
        {   
            // A null or empty link clears the check and removes the hyperlink. Any other text sets
            // it.
            _hyperlinkCheck.SetActive(!string.IsNullOrEmpty(link));
            if(!string.IsNullOrEmpty(link)) RichText?.SetHyperlink(link);
            else RichText?.UnHyperlink();
        }

        private void CharSpacingChanged(int index)
        {
            float spacing = 1;
            // The option text was written with the invariant culture in Initialization, so parsing
            // with the same culture restores the number whatever the system locale is. For
            // example, "1.5" gives 1.5.
            if (float.TryParse(_charSpacingDropdown.options[index].text, NumberStyles.Float, CultureInfo.InvariantCulture, out spacing))
            {
                
            }
            RichText?.SetCharSpacing(spacing);
        }

        /// <summary>
        /// Superscript and subscript flags toggle independently here, and neither handler clears
        /// the other.
        /// </summary>
        private void SetSup()
        {
            _supmarkCheck.SetActive(!_supmarkCheck.activeInHierarchy);
            RichText?.SetSupMark(_supmarkCheck.activeInHierarchy);
        }

        private void SetSub()
        {
            _submarkCheck.SetActive(!_submarkCheck.activeInHierarchy);
            RichText?.SetSubMark(_submarkCheck.activeInHierarchy);
        }
    }
}
