/*
 * Toolbar logic for paragraph alignment. It keeps the horizontal choice (Left, Center, Right) and
 * the vertical choice (Upper, Middle, Lower) as enum names in two strings. Clicking a button
 * changes one axis, then joins both names to parse a TextAnchor and passes it to the
 * ApplyParagraph created in ApplyInfoInitialize. OnUpdateAlignUi goes the other way, splitting an
 * anchor into the two axes and lighting the matching frame images. BaseBehavior.Awake runs
 * ApplyInfoInitialize before OnAwake, and OnAwake shows UpperLeft, so both strings are filled
 * before any click can reach GetAnchor.
 */
using System;

using UICommon.Fonts;
using UnityEngine;
using UnityEngine.UI;
using RichTextControl.Editor.ApplyInfo;

namespace RichTextControl.Editor.Behavior
{
    public class AlignBehavior : BaseBehavior
    {
        /// <summary>
        /// Each button has a "Frame" image beneath it; at most one frame per row is shown, and it
        /// marks the current choice.
        /// </summary>
        private Button _btnAlignLeft;
        private Image _imageBtnAlignLeft;
        private Button _btnAlignCenter;
        private Image _imageBtnAlignCenter;
        private Button _btnAlignRight;
        private Image _imageBtnAlignRight;
        private Button _btnAlignUpper;
        private Image _imageBtnAlignUpper;
        private Button _btnAlignMiddle;
        private Image _imageBtnAlignMiddle;
        private Button _btnAlignLower;
        private Image _imageBtnAlignLower;

        /// <summary>
        /// Enum names for the vertical axis and the horizontal axis; GetAnchor concatenates them in
        /// that order, vertical first.
        /// </summary>
        private string _vertices;
        private string _layouts;

        /// <summary>
        /// Only the member names are used, through ToString, and they must stay spelled like the
        /// parts of TextAnchor names; the numeric values do not matter to the code here.
        /// </summary>
        enum Justify
        {
            None = -1,
            Left = 0,
            Right = 1,
            Center = 2,
            Upper = 3,
            Lower = 4,
            Middle = 5
        }

        protected override void ApplyInfoInitialize()
        {
            _applyInfo = new ApplyParagraph();
        }

        protected override void OnAwake()
        {
            ComponentRegister();

            OnUpdateAlignUi(TextAnchor.UpperLeft);
        }

        /// <summary>
        /// Called from OnAwake and, in BaseBehavior, whenever the caret or selection changes, so it
        /// also keeps the stored strings in step with the text.
        /// </summary>
        protected override void OnUpdateAlignUi(TextAnchor anchor)
        {
            // An anchor outside the nine listed cases keeps these Upper/Left defaults.
            Justify vertical = Justify.Upper;
            Justify layout = Justify.Left;

            switch (anchor)
            {
                case TextAnchor.UpperLeft:
                    vertical = Justify.Upper;
                    layout = Justify.Left;
                    break;
                case TextAnchor.UpperCenter:
                    vertical = Justify.Upper;
                    layout = Justify.Center;
                    break;
                case TextAnchor.UpperRight:
                    vertical = Justify.Upper;
                    layout = Justify.Right;
                    break;
                case TextAnchor.MiddleLeft:
                    vertical = Justify.Middle;
                    layout = Justify.Left;
                    break;
                case TextAnchor.MiddleCenter:
                    vertical = Justify.Middle;
                    layout = Justify.Center;
                    break;
                case TextAnchor.MiddleRight:
                    vertical = Justify.Middle;
                    layout = Justify.Right;
                    break;
                case TextAnchor.LowerLeft:
                    vertical = Justify.Lower;
                    layout = Justify.Left;
                    break;
                case TextAnchor.LowerCenter:
                    vertical = Justify.Lower;
                    layout = Justify.Center;
                    break;
                case TextAnchor.LowerRight:
                    vertical = Justify.Lower;
                    layout = Justify.Right;
                    break;
            }

            // The strings are stored before the frames change so a later single-axis click can
            // rebuild the full anchor; for example MiddleRight gives "Middle" and "Right".
            _vertices = vertical.ToString();
            _layouts = layout.ToString();

            UpdateVerticesUi(vertical);
            UpdateLayoutUi(layout);
        }

        /// <summary>
        /// Buttons sit under "Top" (horizontal) and "Buttom" (vertical); these paths must match the
        /// prefab hierarchy.
        /// </summary>
        private void ComponentRegister()
        {
            _btnAlignLeft = transform.Find("Top/BtnAlignLeft").GetComponent<Button>();
            // If the object has no Button component, the field stays null and its listener and
            // frame are skipped; the Update*Ui methods skip null frames through ?. as well.
            if (_btnAlignLeft != null)
            {
                _btnAlignLeft.onClick.AddListener(OnBtnAlignLeftClick);
                _imageBtnAlignLeft = _btnAlignLeft.transform.Find("Frame").GetComponent<Image>();
            }
                
            _btnAlignRight = transform.Find("Top/BtnAlignRight").GetComponent<Button>();
            if (_btnAlignRight != null)
            {
                _btnAlignRight.onClick.AddListener(OnBtnAlignRightClick);
                _imageBtnAlignRight = _btnAlignRight.transform.Find("Frame").GetComponent<Image>();
            }
                
            _btnAlignCenter = transform.Find("Top/BtnAlignCenter").GetComponent<Button>();
            if (_btnAlignCenter != null)
            {
                _btnAlignCenter.onClick.AddListener(OnBtnAlignCenterClick);
                _imageBtnAlignCenter = _btnAlignCenter.transform.Find("Frame").GetComponent<Image>();
            }

            _btnAlignUpper = transform.Find("Buttom/BtnAlignUpper").GetComponent<Button>();
            if (_btnAlignUpper != null)
            {
                _btnAlignUpper.onClick.AddListener(OnBtnAlignUpperClick);
                _imageBtnAlignUpper = _btnAlignUpper.transform.Find("Frame").GetComponent<Image>();
            }

            _btnAlignMiddle = transform.Find("Buttom/BtnAlignMiddle").GetComponent<Button>();
            if (_btnAlignMiddle != null)
            {
                _btnAlignMiddle.onClick.AddListener(OnBtnAlignMiddleClick);
                _imageBtnAlignMiddle = _btnAlignMiddle.transform.Find("Frame").GetComponent<Image>();
            }

            _btnAlignLower = transform.Find("Buttom/BtnAlignLower").GetComponent<Button>();
            if (_btnAlignLower != null)
            {
                _btnAlignLower.onClick.AddListener(OnBtnAlignLowerClick);
                _imageBtnAlignLower = _btnAlignLower.transform.Find("Frame").GetComponent<Image>();
            }
        }

        /// <summary>
        /// Each horizontal click replaces only the horizontal axis and keeps the current vertical
        /// one, updating the string before GetAnchor reads it.
        /// </summary>
        private void OnBtnAlignLeftClick()
        {
            _layouts = Justify.Left.ToString();
            UpdateLayoutUi(Justify.Left);
            (_applyInfo as ApplyParagraph).SetJustify(GetAnchor());
        }
        private void OnBtnAlignCenterClick()
        {
            _layouts = Justify.Center.ToString();
            UpdateLayoutUi(Justify.Center);
            (_applyInfo as ApplyParagraph).SetJustify(GetAnchor());
        }
        private void OnBtnAlignRightClick()
        {
            _layouts = Justify.Right.ToString();
            UpdateLayoutUi(Justify.Right);
            (_applyInfo as ApplyParagraph).SetJustify(GetAnchor());
        }

        /// <summary>
        /// Vertical clicks mirror the horizontal ones: only the vertical string changes, and the
        /// horizontal choice is kept.
        /// </summary>
        private void OnBtnAlignUpperClick()
        {
            _vertices = Justify.Upper.ToString();
            UpdateVerticesUi(Justify.Upper);
            (_applyInfo as ApplyParagraph).SetJustify(GetAnchor());
        }

        private void OnBtnAlignLowerClick()
        {
            _vertices = Justify.Lower.ToString();
            UpdateVerticesUi(Justify.Lower);
            (_applyInfo as ApplyParagraph).SetJustify(GetAnchor());
        }

        private void OnBtnAlignMiddleClick()
        {
            _vertices = Justify.Middle.ToString();
            UpdateVerticesUi(Justify.Middle);
            (_applyInfo as ApplyParagraph).SetJustify(GetAnchor());
        }

        /// <summary>
        /// Shows the frame for the chosen horizontal button and hides the other two.
        /// </summary>
        private void UpdateLayoutUi(Justify type)
        {
            _imageBtnAlignLeft?.gameObject.SetActive(type == Justify.Left);
            _imageBtnAlignCenter?.gameObject.SetActive(type == Justify.Center);
            _imageBtnAlignRight?.gameObject.SetActive(type == Justify.Right);
        }

        /// <summary>
        /// The same for the vertical row, so exactly one frame stays visible for any of the three
        /// vertical values.
        /// </summary>
        private void UpdateVerticesUi(Justify type)
        {
            _imageBtnAlignUpper?.gameObject.SetActive(type == Justify.Upper);
            _imageBtnAlignMiddle?.gameObject.SetActive(type == Justify.Middle);
            _imageBtnAlignLower?.gameObject.SetActive(type == Justify.Lower);
        }

        /// <summary>
        /// Builds the anchor name from both axes; for example "Lower" + "Center" gives
        /// "LowerCenter", which Enum.Parse turns into TextAnchor.LowerCenter.
        /// </summary>
        private TextAnchor GetAnchor()
        {
            // Throws if either axis was never set, which can only happen before OnUpdateAlignUi
            // has run.
            if (string.IsNullOrEmpty(_vertices) || string.IsNullOrEmpty(_layouts))
            {
                throw new Exception("alignment un init");
            }

            string anchor = _vertices + _layouts;
            TextAnchor enumAnchor = TextAnchor.UpperLeft;
            enumAnchor = (TextAnchor)Enum.Parse(typeof(TextAnchor), anchor);

            return enumAnchor;
        }
    }
}
