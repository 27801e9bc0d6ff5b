/*
 * Toolbar for character formatting: font and size dropdowns, bold, italic, underline, strike,
 * super/subscript, font and background colors, and hyperlinks. Each control updates its own
 * highlight or swatch, then forwards the value to the ApplyRichText created in
 * ApplyInfoInitialize. OnUpdateUi goes the other way, copying a character's formatting into the
 * controls while _updatingUi stops the dropdowns from applying it back. The color picker and
 * hyperlink panel are supplied from outside through the two Register methods and must be
 * registered before the buttons that open them are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UICommon.Fonts;
using UnityEngine;
using UnityEngine.UI;
using Autofac;

using RichTextControl.Editor.ApplyInfo;
using RichTextControl.Editor.ColorPicker;
using RichTextControl.Editor.Hyperlink;
using RichTextControl.Editor.Interface;
using RichTextControl.Editor.Interface.TextSelector;

namespace RichTextControl.Editor.Behavior
{
    public class BasicPropertiesBehavior : BaseBehavior
    {
        /// <summary>
        /// Resolved in OnAwake from the dependency container; its alias list supplies the font
        /// names.
        /// </summary>
        private IFontManager _fontManager;
        private Dropdown _fontStyleDropdown;
        private Dropdown _fontSizeDropdown;

        private Button _btnIncreaseFontSize;
        private Button _btnDecreaseFontSize;
        private Button _btnBold;
        private GameObject _boldFrame;
        private Button _btnItalic;
        private GameObject _italicFrame;
        private Button _btnUnderline;
        private GameObject _underlineFrame;
        private Button _btnStrike;
        private GameObject _strikeFrame;
        private Button _btnHyperlink;
        private GameObject _urlFrame;
        private Button _btnFontColorPicker;
        private Button _btnFontColorApply;
        private Image _imageFontColorApply;
        private Button _btnBackgroundColorPicker;
        private Button _btnBackgroundColorApply;
        private Image _imageBackgroundColorApply;
        private Button _btnTopMark;
        private GameObject _topMarkFrame;
        private Button _btnDownMark;
        private GameObject _downMarkFrame;

        private GameObject _colorPicker;
        private GameObject _hyperlinkPanel;

        /// <summary>
        /// Indexes in this list are used as font dropdown indexes, so the dropdown options must be
        /// in the same order.
        /// </summary>
        private List<string> _fontNames;
        /// <summary>
        /// True only while OnUpdateUi sets dropdown values, so OnFontStyle and OnFontSize return
        /// early instead of reformatting the text with values just read from it.
        /// </summary>
        private bool _updatingUi;

        protected override void ApplyInfoInitialize()
        {
            _applyInfo = new ApplyRichText();
        }

        protected override void OnAwake()
        {
            //通过IOC方式获取字体列表
            _fontManager = DependencyInjection.Container.Resolve<IFontManager>();
            // Loaded before ComponentRegister and before any OnUpdateUi call, because both font
            // lookups go through this list.
            _fontNames = _fontManager.GetExternFontAliasList();

            ComponentRegister();
        }

        public override void SetEditInfo(IEditInfo editInfo)
        {
            // The base call already refreshes the controls through OnUpdateUi, which works because
            // Awake has found them.
            base.SetEditInfo(editInfo);

            // Clearing first means repeated SetEditInfo calls do not stack handlers on the same
            // edit info.
            editInfo.OnClickHyperlink.RemoveAllListeners();
            editInfo.OnClickHyperlink.AddListener(delegate (CharIdx charidx, string url) 
            {
                // Clicking a link in the text opens the panel on that link's range; both callbacks
                // are rebound to that CharIdx, so edits go to the clicked link and not the
                // selection.
                _hyperlinkPanel.gameObject.SetActive(true);
                _hyperlinkPanel.GetComponent<HyperlinkBehaviour>().Text = url;
                _hyperlinkPanel.GetComponent<HyperlinkBehaviour>().OnHyperlinkChanged = (str) => { OnHyperlink(charidx, str); };
                _hyperlinkPanel.GetComponent<HyperlinkBehaviour>().OnHyperlinkEndEdit = (str) => { OnHyperlink(charidx, str); };
            });
        }

        protected override void OnUpdateUi(RichTextInfoBrige richText)
        {
            if (richText == null) throw new ArgumentNullException("richText");

            //字体名称, 字体大小需要解析下标
            var fontNameIndex = _fontNames.IndexOf(richText.Font);
            _updatingUi = true;
            if (fontNameIndex >= 0) _fontStyleDropdown.value = fontNameIndex;

            //字体大小
            var fontSizeIndex = CommonDefine.FontSizes.ToList().IndexOf(richText.FontSize);
            if (fontSizeIndex >= 0) _fontSizeDropdown.value = fontSizeIndex;
            _updatingUi = false;

            //是否粗体, 斜体
            _boldFrame.SetActive(richText.IsBold);
            _italicFrame.SetActive(richText.IsItalic);

            //下划线，中划线
            _underlineFrame.SetActive(richText.IsUnderline);
            _strikeFrame.SetActive(richText.IsStrike);
        
            //字体颜色与背景颜色
            _imageFontColorApply.color = richText.Color;
            _imageBackgroundColorApply.color = richText.BackgroundColor;

            //上标下标
            _topMarkFrame.SetActive(richText.IsSupMark);
            _downMarkFrame.SetActive(richText.IsSubMark);
        }

        /// <summary>
        /// Stores the panel and hides it; ShowColorPicker later reparents and shows it.
        /// </summary>
        public void ColorPickerRegister(GameObject colorPanel)
        {
            if (colorPanel == null)
            {
                throw new ArgumentNullException("colorPanel");
            }

            _colorPicker = colorPanel;
            _colorPicker.SetActive(false);
        }

        public void HyperlinkPanelRegister(GameObject hyperlinkPanel)
        {
            if (hyperlinkPanel == null)
            {
                throw new ArgumentNullException("hyperlinkPanel");
            }

            _hyperlinkPanel = hyperlinkPanel;
            // By default, panel edits apply to the current selection through OnHyperlink(string).
            _hyperlinkPanel.GetComponent<HyperlinkBehaviour>().OnHyperlinkChanged = OnHyperlink;
            _hyperlinkPanel.GetComponent<HyperlinkBehaviour>().OnHyperlinkEndEdit = OnHyperlink;
            _hyperlinkPanel.SetActive(false);
        }

        #region UI绑定及事件

        private void ComponentRegister()
        {
            _fontStyleDropdown = transform.Find("Top/UITextFontStyle/DropdownFontStyle").GetComponent<Dropdown>();
            // Setting the dropdown value in code also fires onValueChanged; OnUpdateUi suppresses
            // it, while the size step buttons rely on it to apply the value.
            _fontStyleDropdown.onValueChanged.AddListener(OnFontStyle);

            _fontSizeDropdown = transform.Find("Top/UITextFontSize/DropdownFontSize").GetComponent<Dropdown>();
            _fontSizeDropdown.onValueChanged.AddListener(OnFontSize);

            _btnIncreaseFontSize = transform.Find("Top/BtnIncreaseFontSize").GetComponent<Button>();
            _btnIncreaseFontSize.onClick.AddListener(IncreaseFontSize);

            _btnDecreaseFontSize = transform.Find("Top/BtnDecreaseFontSize").GetComponent<Button>();
            _btnDecreaseFontSize.onClick.AddListener(DecreaseFontSize);

            _btnBold = transform.Find("Buttom/BtnBold").GetComponent<Button>();
            _btnBold.onClick.AddListener(OnBold);
            _boldFrame = _btnBold.transform.Find("Frame").gameObject;

            _btnItalic = transform.Find("Buttom/BtnItalic").GetComponent<Button>();
            _btnItalic.onClick.AddListener(OnItalic);
            _italicFrame = _btnItalic.transform.Find("Frame").gameObject;

            _btnUnderline = transform.Find("Buttom/BtnUnderline").GetComponent<Button>();
            _btnUnderline.onClick.AddListener(OnUnderline);
            _underlineFrame = _btnUnderline.transform.Find("Frame").gameObject;

            _btnStrike = transform.Find("Buttom/BtnStrike").GetComponent<Button>();
            _btnStrike.onClick.AddListener(OnStrike);
            _strikeFrame = _btnStrike.transform.Find("Frame").gameObject;

            _btnHyperlink = transform.Find("Top/BtnHyperlink").GetComponent<Button>();
            // Opens the panel prefilled with the selection's current link and points it back at
            // the selection, undoing any rebinding left by a click on a link in the text.
            _btnHyperlink.onClick.AddListener
                (
                    () =>
                    {
                        _hyperlinkPanel.gameObject.SetActive(true);
                        _hyperlinkPanel.GetComponent<HyperlinkBehaviour>().Text = (_applyInfo as ApplyRichText).GetHyperlink();
                        _hyperlinkPanel.GetComponent<HyperlinkBehaviour>().OnHyperlinkChanged = OnHyperlink;
                        _hyperlinkPanel.GetComponent<HyperlinkBehaviour>().OnHyperlinkEndEdit = OnHyperlink;
                    }
                );
            _urlFrame = _btnHyperlink.transform.Find("Frame").gameObject;

            _btnFontColorPicker = transform.Find("Buttom/SelectColor/BtnColorPick").GetComponent<Button>();
            _btnFontColorPicker.onClick.AddListener(()=>
            {
                ShowColorPicker(_btnFontColorPicker, Vector3.zero);
            });

            _btnFontColorApply = transform.Find("Buttom/SelectColor/BtnColorSetting").GetComponent<Button>();
            _imageFontColorApply = _btnFontColorApply.transform.Find("Image").GetComponent<Image>();
            // Reapplies the color shown in the swatch; ApplyCurrentColor updates that swatch
            // whenever the picker changes, so this repeats the last picked color.
            _btnFontColorApply.onClick.AddListener(()=>
            {
                var color = _imageFontColorApply.color;
                ApplyCurrentColor(color);
            });

            _btnBackgroundColorPicker = transform.Find("Buttom/ImageTextBackgroundColor/BtnBGColorPick").GetComponent<Button>();
            _btnBackgroundColorPicker.onClick.AddListener(()=>
            {
                ShowColorPicker(_btnBackgroundColorPicker, Vector3.zero);
            });
            _btnBackgroundColorApply = transform.Find("Buttom/ImageTextBackgroundColor/BtnBGColorSetting").GetComponent<Button>();
            _imageBackgroundColorApply = _btnBackgroundColorApply.transform.Find("Image").GetComponent<Image>();
            _btnBackgroundColorApply.onClick.AddListener(()=>
            {
                var color = _imageBackgroundColorApply.color;
                ApplyCurrentBackgroundColor(color);
            });

            //上标下标
            _btnTopMark = transform.Find("Buttom/BtnTopMark").GetComponent<Button>();
            _btnTopMark.onClick.AddListener(OnTopMark);
            _topMarkFrame = _btnTopMark.transform.Find("Frame").gameObject;

            _btnDownMark = transform.Find("Buttom/BtnDownMark").GetComponent<Button>();
            _btnDownMark.onClick.AddListener(OnDownMark);
            _downMarkFrame = _btnDownMark.transform.Find("Frame").gameObject;
        }

        /// <summary>
        /// The dropdown index maps straight into _fontNames.
        /// </summary>
        private void OnFontStyle(int index)
        {
            if (_updatingUi) return;
            var fontName = _fontNames[index];
            (_applyInfo as ApplyRichText).OnFontStyle(fontName);
        }

        /// <summary>
        /// Parses the option text; "14" gives 14 and "10.5" is truncated to 10 by the int cast.
        /// Text that is not a number throws.
        /// </summary>
        private void OnFontSize(int index)
        {
            if (_updatingUi) return;
            float fontSize;
            if (!float.TryParse(_fontSizeDropdown.options[index].text, out fontSize))
            {
                throw new ArgumentException("字号解析错误");
            }

            (_applyInfo as ApplyRichText).OnFontSize((int)fontSize);
        }

        private void IncreaseFontSize()
        {
            // The value is only bounded here; the size is applied by the onValueChanged handler,
            // not by this method.
            if (_fontSizeDropdown.value < _fontSizeDropdown.options.Count)
            {
                _fontSizeDropdown.value++;
            }
        }

        private void DecreaseFontSize()
        {
            if (_fontSizeDropdown.value > 0)
            {
                _fontSizeDropdown.value--;
            }
        }

        /// <summary>
        /// Toggles the frame and reads the new state back through activeInHierarchy; this matches
        /// the toggle only while the toolbar's parents are active, as they are while the button can
        /// be clicked.
        /// </summary>
        private void OnBold()
        {
            _boldFrame.SetActive(!_boldFrame.activeInHierarchy);
            (_applyInfo as ApplyRichText).OnBold(_boldFrame.activeInHierarchy);
        }
        private void OnItalic()
        {
            _italicFrame.SetActive(!_italicFrame.activeInHierarchy);
            (_applyInfo as ApplyRichText).OnItalic(_italicFrame.activeInHierarchy);
        }
        private void OnUnderline()
        {
            _underlineFrame.SetActive(!_underlineFrame.activeInHierarchy);
            (_applyInfo as ApplyRichText).OnUnderline(_underlineFrame.activeInHierarchy);
        }
        private void OnStrike()
        {
            _strikeFrame.SetActive(!_strikeFrame.activeInHierarchy);
            (_applyInfo as ApplyRichText).OnStrike(_strikeFrame.activeInHierarchy);
        }
        /// <summary>
        /// Used by the panel for the selection; the frame lights only for a non-empty link, and an
        /// empty link is still forwarded.
        /// </summary>
        private void OnHyperlink(string link)
        {
            _urlFrame.SetActive(!String.IsNullOrEmpty(link));
            (_applyInfo as ApplyRichText).OnHyperlink(link);
        }

        /// <summary>
        /// A null or empty link removes any link from the range; otherwise it sets the given link
        /// on it.
        /// </summary>
        public void OnHyperlink(CharIdx charIdx, string link)
        {
            if (!String.IsNullOrEmpty(link)) _applyInfo.EditInfo.InputField.SetHyperlink(charIdx.StartCharIdx, charIdx.EndCharIdx, link);
            else _applyInfo.EditInfo.InputField.UnHyperlink(charIdx.StartCharIdx, charIdx.EndCharIdx);
        }

        /// <summary>
        /// Clearing the listeners first leaves the picker driving only the target of the button
        /// that opened it.
        /// </summary>
        private void ShowColorPicker(Button caller, Vector3 position)
        {
            var colorPicker = _colorPicker.GetComponent<ColorPickerBehavior>();
            colorPicker.OnColorValueChange.RemoveAllListeners();
            if (caller == _btnFontColorPicker) //字体颜色
            {
                colorPicker.OnColorValueChange.AddListener(ApplyCurrentColor);
            }
            if (caller == _btnBackgroundColorPicker) //字体背景颜色
            {
                colorPicker.OnColorValueChange.AddListener(ApplyCurrentBackgroundColor);
            }

            _colorPicker.SetActive(true);
            // Reparenting under the caller moves the panel with it; the offset is half its size
            // left and half its size plus 20 down, so a 200x160 panel lands at (-100, -100, 0).
            _colorPicker.transform.SetParent(caller.gameObject.transform);
            var rectTran = _colorPicker.GetComponent<RectTransform>();
            rectTran.anchoredPosition3D = new Vector3
                (
                    -rectTran.sizeDelta.x / 2,
                    -(rectTran.sizeDelta.y / 2 + 20),
                    0
                );
        }

        /// <summary>
        /// 前端点击应用按钮，将指定颜色应用到选中的文本
        /// </summary>
        /// <param name="color"></param>
        private void ApplyCurrentColor(Color color)
        {
            // A fully transparent font color becomes dark gray (50, 50, 50, 255), so an alpha of 0
            // never reaches OnFontColor and the swatch shows the gray.
            if (color.a == 0) color = new Color32(50, 50, 50, 255);

            _imageFontColorApply.color = color;
            (_applyInfo as ApplyRichText).OnFontColor(color);
        }

        /// <summary>
        /// 应用当前选中的背景色到文本
        /// </summary>
        /// <param name="color"></param>
        private void ApplyCurrentBackgroundColor(Color color)
        {
            // The swatch keeps the transparent color, but alpha 0 removes the background instead
            // of applying a transparent one.
            _imageBackgroundColorApply.color = color;

            if (color.a == 0) (_applyInfo as ApplyRichText).OnUnBackgroundColor();
            else (_applyInfo as ApplyRichText).OnBackgroundColor(color);
        }

        /// <summary>
        /// Superscript and subscript exclude each other: this toggles the superscript frame and
        /// hides the subscript frame, and only the superscript state is sent.
        /// </summary>
        private void OnTopMark()
        {
            _topMarkFrame.SetActive(!_topMarkFrame.activeInHierarchy);
            _downMarkFrame.SetActive(false);

            (_applyInfo as ApplyRichText).OnSupMark(_topMarkFrame.activeInHierarchy);
        }

        /// <summary>
        /// The mirror of OnTopMark: it toggles the subscript frame, hides the superscript frame and
        /// sends only the subscript state.
        /// </summary>
        private void OnDownMark()
        {
            _downMarkFrame.SetActive(!_downMarkFrame.activeInHierarchy);
            _topMarkFrame.SetActive(false);

            (_applyInfo as ApplyRichText).OnSubMark(_downMarkFrame.activeInHierarchy);
        }
        #endregion
    }
}
