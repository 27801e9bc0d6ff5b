/*
 * Wires a toolbar hierarchy to two targets. Awake builds a RichTextEditor over the same transform
 * for the character tools and hooks up the close button, the six alignment checks, justify and the
 * line spacing dropdown. Clicks update local state, redraw the checkmarks and call Paragraph if
 * one is set. UpdateRichTextUi and UpdateParagraphUi go the other way and show a TextInfo's state;
 * the _uiUpdating flag keeps the dropdown change this causes from being sent back. Alignment is
 * kept as a TextAnchor whose index is row * 3 + column.
 */
using System.Collections.Generic;
using System.Globalization;
using MeldeLor.UI.TextEditor.Interface;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI.TextEditor
{
    /// <summary>
    /// The formatting toolbar widget (built by TextEditorCreator): the character tools of RichTextEditor over its "Top"
    /// and "Buttom" rows, sent to RichText, and a "Paragraph" row (alignment, justify, line spacing) sent to Paragraph;
    /// a "Title" bar with a close button hides it.
    /// </summary>
    public class TextEditor : MonoBehaviour, IFontMgr
    {
        /// <summary>
        /// The toolbar's tools, each one item that SetItemEnable shows or hides.
        /// </summary>
        public enum ActionEnum
        {
            字体,
            字号,
            加粗,
            斜体,
            下划线,
            删除线,
            文字颜色,
            背景颜色,
            超链接,
            字间距,
            上标下标,
            对齐,
            行间距
        }

        /// <summary>
        /// Each tool maps to one or more child paths, and SetItemEnable switches them all. The
        /// alignment tool covers all seven paragraph alignment items, including Justify.
        /// </summary>
        private static readonly Dictionary<ActionEnum, string[]> ItemPaths = new Dictionary<ActionEnum, string[]>
        {
            { ActionEnum.字体, new[] { "Top/Font" } },
            { ActionEnum.字号, new[] { "Top/FontSize" } },
            { ActionEnum.加粗, new[] { "Top/Group/Bold" } },
            { ActionEnum.斜体, new[] { "Top/Group/Italic" } },
            { ActionEnum.下划线, new[] { "Top/Group/Underline" } },
            { ActionEnum.删除线, new[] { "Top/Group/Strike" } },
            { ActionEnum.文字颜色, new[] { "Top/TextColor" } },
            { ActionEnum.背景颜色, new[] { "Top/TextBgColor" } },
            { ActionEnum.超链接, new[] { "Buttom/Hyperlink" } },
            { ActionEnum.字间距, new[] { "Buttom/Charspacing" } },
            { ActionEnum.上标下标, new[] { "Buttom/SupMark", "Buttom/SubMark" } },
            { ActionEnum.对齐, new[] { "Paragraph/Left", "Paragraph/Center", "Paragraph/Right", "Paragraph/Justify",
                "Paragraph/Upper", "Paragraph/Middle", "Paragraph/Lower" } },
            { ActionEnum.行间距, new[] { "Paragraph/Rowspacing" } }
        };

        /// <summary>
        /// The choices of the line spacing dropdown, in its order.
        /// </summary>
        public static readonly float[] LineSpacings = { 1f, 1.5f, 2f, 2.5f, 3f };

        /// <summary>
        /// The array index is the column (Horizontals) or the row (Verticals) in TextAnchor order,
        /// where UpperLeft is 0 and LowerRight is 8.
        /// </summary>
        private static readonly string[] Horizontals = { "Left", "Center", "Right" };
        private static readonly string[] Verticals = { "Upper", "Middle", "Lower" };

        private RichTextEditor _characterTools;
        private Dropdown _rowspacing;
        /// <summary>
        /// The alignment state that the checks show; it starts at UpperLeft, which is 0.
        /// </summary>
        private TextAnchor _anchor = TextAnchor.UpperLeft;
        /// <summary>
        /// True while UpdateParagraphUi sets the dropdown, so the listener does not echo that
        /// change back to Paragraph.
        /// </summary>
        private bool _uiUpdating;

        public IRichText RichText
        {
            get { return _characterTools.RichText; }
            set { _characterTools.RichText = value; }
        }

        public IParagraph Paragraph { get; set; }

        public Button CloseButtton { get; private set; }

        private void Awake()
        {
            _characterTools = new RichTextEditor(transform);
            // Runs before anything reads RichText, which forwards to _characterTools and would
            // fail while it is null.
            _characterTools.Initialization();

            CloseButtton = transform.Find("Title/Close").GetComponent<Button>();
            // Close only deactivates the toolbar; nothing is destroyed, so showing it again keeps
            // its state and listeners.
            CloseButtton.onClick.AddListener(() => gameObject.SetActive(false));

            for (var i = 0; i < 3; i++)
            {
                // Per-iteration copies: the lambdas would otherwise all capture the shared loop
                // variable i and see its final value of 3.
                var column = i;
                var row = i;
                // A horizontal click keeps the row. For example, from MiddleRight (5), clicking
                // Center (column 1) gives 5 / 3 * 3 + 1 = 4, which is MiddleCenter.
                Check("Paragraph/" + Horizontals[i]).onClick.AddListener(() =>
                    SetAnchor((int)_anchor / 3 * 3 + column));
                // A vertical click keeps the column. For example, from MiddleRight (5), clicking
                // Lower (row 2) gives 2 * 3 + 5 % 3 = 8, which is LowerRight.
                Check("Paragraph/" + Verticals[i]).onClick.AddListener(() =>
                    SetAnchor(row * 3 + (int)_anchor % 3));
            }
            Check("Paragraph/Justify").onClick.AddListener(() =>
            {
                // The check flips on every click, and SetJustify gets no value, so the target
                // decides the state itself. UpdateParagraphUi later sets the check from IsJustify.
                var check = transform.Find("Paragraph/Justify/Button/Check").gameObject;
                check.SetActive(!check.activeSelf);
                if (Paragraph != null) Paragraph.SetJustify();
            });

            _rowspacing = transform.Find("Paragraph/Rowspacing").GetComponent<Dropdown>();
            foreach (var spacing in LineSpacings)
                _rowspacing.options.Add(new Dropdown.OptionData { text = spacing.ToString(CultureInfo.InvariantCulture) });
            // Set before the listener is added, so it sends nothing to Paragraph.
            _rowspacing.value = 0;
            _rowspacing.onValueChanged.AddListener(index =>
            {
                // Index 1 sends 1.5, for example.
                if (!_uiUpdating && Paragraph != null) Paragraph.SetRowspacing(LineSpacings[index]);
            });
            // Draws the checks for the starting UpperLeft alignment.
            ShowAnchor();
        }

        /// <summary>
        /// Shows or hides the toolbar items of one tool.
        /// </summary>
        public void SetItemEnable(ActionEnum action, bool enable)
        {
            // Every ActionEnum value has an entry, so the lookup cannot miss. Paths not found in
            // this toolbar are skipped.
            foreach (var path in ItemPaths[action])
            {
                var item = transform.Find(path);
                if (item != null) item.gameObject.SetActive(enable);
            }
        }

        public void AddFont(string fontName)
        {
            _characterTools.AddFont(fontName);
        }

        public void RemoveFont(string fontName)
        {
            _characterTools.RemoveFont(fontName);
        }

        /// <summary>
        /// Shows the character styles of info without sending them back.
        /// </summary>
        public void UpdateRichTextUi(TextInfo info)
        {
            _characterTools.UpdateUi(info);
        }

        /// <summary>
        /// Shows the alignment and line spacing of info without sending them back.
        /// </summary>
        public void UpdateParagraphUi(TextInfo info)
        {
            if (info == null) return;
            // The alignment is stored and drawn without calling Paragraph.
            _anchor = info.Alignment;
            ShowAnchor();
            transform.Find("Paragraph/Justify/Button/Check").gameObject.SetActive(info.IsJustify);
            // The match must be exact: a spacing such as 1.2 gives -1, and the dropdown keeps its
            // current choice.
            var index = System.Array.IndexOf(LineSpacings, info.LineSpacing);
            if (index < 0) return;
            // Setting Dropdown.value raises onValueChanged at once when the value changes; the
            // flag makes the listener ignore that call.
            _uiUpdating = true;
            _rowspacing.value = index;
            _uiUpdating = false;
        }

        private Button Check(string path)
        {
            // Each alignment item's clickable part is its "Button" child, and its checkmark is at
            // "Button/Check".
            return transform.Find(path + "/Button").GetComponent<Button>();
        }

        private void SetAnchor(int anchor)
        {
            _anchor = (TextAnchor)anchor;
            ShowAnchor();
            if (Paragraph != null) Paragraph.SetTextAnchor(_anchor);
        }

        private void ShowAnchor()
        {
            for (var i = 0; i < 3; i++)
            {
                // Exactly one column check and one row check are on. For example, anchor 4 lights
                // Center and Middle.
                transform.Find("Paragraph/" + Horizontals[i] + "/Button/Check").gameObject.SetActive((int)_anchor % 3 == i);
                transform.Find("Paragraph/" + Verticals[i] + "/Button/Check").gameObject.SetActive((int)_anchor / 3 == i);
            }
        }
    }
}
