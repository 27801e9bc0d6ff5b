// Part of the Unity engine stand-in: uGUI InputField and Dropdown, with Unity's editing rules (validation by content type,
// character limit, onValueChanged per change, onEndEdit when the edit ends) and the dropdown list of item toggles.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class InputField : Selectable, IUpdateSelectedHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, ISubmitHandler, ICanvasElement, ILayoutElement
    {
        public enum ContentType { Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8, Custom = 9 }
        public enum InputType { Standard = 0, AutoCorrect = 1, Password = 2 }
        public enum CharacterValidation { None = 0, Integer = 1, Decimal = 2, Alphanumeric = 3, Name = 4, EmailAddress = 5 }
        public enum LineType { SingleLine = 0, MultiLineSubmit = 1, MultiLineNewline = 2 }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        [Serializable] public partial class SubmitEvent : UnityEvent<string> { }
        [Serializable] public partial class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] ContentType m_ContentType = ContentType.Standard;
        [SerializeField] InputType m_InputType = InputType.Standard;
        [SerializeField] char m_AsteriskChar = '*';
        [SerializeField] TouchScreenKeyboardType m_KeyboardType = TouchScreenKeyboardType.Default;
        [SerializeField] LineType m_LineType = LineType.SingleLine;
        [SerializeField] bool m_HideMobileInput;
        [SerializeField] CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] OnValidateInput m_OnValidateInput;
        [SerializeField] Color m_CaretColor = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        [SerializeField] bool m_CustomCaretColor;
        [SerializeField] Color m_SelectionColor = new Color(168f / 255f, 206f / 255f, 255f / 255f, 192f / 255f);
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] float m_CaretBlinkRate = 0.85f;
        [SerializeField] int m_CaretWidth = 1;
        [SerializeField] bool m_ReadOnly;

        bool m_AllowInput;
        bool m_WasCanceled;
        string m_OriginalText = "";
        int m_CaretPosition, m_SelectAnchor;

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; UpdateLabel(); } }
        public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; EnforceContentType(); } }
        public InputType inputType { get { return m_InputType; } set { m_InputType = value; m_ContentType = ContentType.Custom; } }
        /// <summary>
        /// In this stub the setter only stores the line type and leaves contentType alone, whereas
        /// Unity's setter switches contentType to Custom unless it is Standard or Autocorrected.
        /// </summary>
        public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }
        public TouchScreenKeyboardType keyboardType { get { return m_KeyboardType; } set { m_KeyboardType = value; } }
        /// <summary>
        /// Setting the validation here leaves contentType as it was, so the EnforceContentType call
        /// in OnEnable can overwrite it for any content type but Custom; Unity's setter switches
        /// contentType to Custom.
        /// </summary>
        public CharacterValidation characterValidation { get { return m_CharacterValidation; } set { m_CharacterValidation = value; } }
        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); } }
        public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
        public char asteriskChar { get { return m_AsteriskChar; } set { m_AsteriskChar = value; UpdateLabel(); } }
        public bool multiLine { get { return m_LineType == LineType.MultiLineNewline || m_LineType == LineType.MultiLineSubmit; } }
        public bool shouldHideMobileInput { get { return m_HideMobileInput; } set { m_HideMobileInput = value; } }
        public Color caretColor { get { return m_CustomCaretColor ? m_CaretColor : (m_TextComponent != null ? m_TextComponent.color : m_CaretColor); } set { m_CaretColor = value; } }
        public bool customCaretColor { get { return m_CustomCaretColor; } set { m_CustomCaretColor = value; } }
        public Color selectionColor { get { return m_SelectionColor; } set { m_SelectionColor = value; } }
        public float caretBlinkRate { get { return m_CaretBlinkRate; } set { m_CaretBlinkRate = value; } }
        public int caretWidth { get { return m_CaretWidth; } set { m_CaretWidth = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        [Obsolete] public OnChangeEvent onValueChange { get { return onValueChanged; } set { onValueChanged = value; } }
        public OnValidateInput onValidateInput { get { return m_OnValidateInput; } set { m_OnValidateInput = value; } }
        public bool isFocused { get { return m_AllowInput; } }
        public bool wasCanceled { get { return m_WasCanceled; } }
        public int caretPosition { get { return m_CaretPosition; } set { m_CaretPosition = m_SelectAnchor = Mathf.Clamp(value, 0, text.Length); } }
        public int selectionAnchorPosition { get { return m_SelectAnchor; } set { m_SelectAnchor = Mathf.Clamp(value, 0, text.Length); } }
        public int selectionFocusPosition { get { return m_CaretPosition; } set { m_CaretPosition = Mathf.Clamp(value, 0, text.Length); } }

        /// <summary>Setting the text from code validates it as typed and raises onValueChanged (as Unity 2018 does).</summary>
        public string text { get { return m_Text; } set { SetText(value, true); } }
        public void SetTextWithoutNotify(string input) { SetText(input, false); }
        void SetText(string value, bool sendCallback)
        {
            if (text == value) return;
            if (value == null) value = "";
            value = value.Replace("\0", string.Empty);
            if (m_LineType == LineType.SingleLine) value = value.Replace("\n", "").Replace("\t", "");
            if (m_CharacterValidation != CharacterValidation.None || m_OnValidateInput != null)
            {
                var sb = new StringBuilder();
                foreach (char c in value) { char v = Validate(sb.ToString(), sb.Length, c); if (v != 0) sb.Append(v); }
                value = sb.ToString();
            }
            m_Text = m_CharacterLimit > 0 && value.Length > m_CharacterLimit ? value.Substring(0, m_CharacterLimit) : value;
            if (m_CaretPosition > m_Text.Length) m_CaretPosition = m_SelectAnchor = m_Text.Length;
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
            UpdateLabel();
        }

        void EnforceContentType()
        {
            switch (m_ContentType)
            {
                case ContentType.Standard: m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.None; break;
                case ContentType.Autocorrected: m_InputType = InputType.AutoCorrect; m_CharacterValidation = CharacterValidation.None; break;
                case ContentType.IntegerNumber: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Integer; break;
                case ContentType.DecimalNumber: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Decimal; break;
                case ContentType.Alphanumeric: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Alphanumeric; break;
                case ContentType.Name: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Name; break;
                case ContentType.EmailAddress: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.EmailAddress; break;
                case ContentType.Password: m_LineType = LineType.SingleLine; m_InputType = InputType.Password; m_CharacterValidation = CharacterValidation.None; break;
                case ContentType.Pin: m_LineType = LineType.SingleLine; m_InputType = InputType.Password; m_CharacterValidation = CharacterValidation.Integer; break;
            }
        }

        /// <summary>The character to insert (0 = rejected): the user's onValidateInput, else the content type's rules.</summary>
        char Validate(string text, int pos, char ch)
        {
            if (m_OnValidateInput != null) return m_OnValidateInput(text, pos, ch);
            switch (m_CharacterValidation)
            {
                case CharacterValidation.None: return ch;
                case CharacterValidation.Integer:
                case CharacterValidation.Decimal:
                    bool dashAtStart = text.Length > 0 && text[0] == '-';
                    if (dashAtStart && pos == 0) return (char)0;
                    if (ch >= '0' && ch <= '9') return ch;
                    if (ch == '-' && pos == 0) return ch;
                    if ((ch == '.' || ch == ',') && m_CharacterValidation == CharacterValidation.Decimal && text.IndexOfAny(new[] { '.', ',' }) == -1) return ch;
                    return (char)0;
                case CharacterValidation.Alphanumeric:
                    return char.IsLetterOrDigit(ch) && ch < 128 ? ch : (char)0;
                case CharacterValidation.Name:
                    if (char.IsLetter(ch)) return pos == 0 || text[pos - 1] == ' ' ? char.ToUpper(ch) : char.ToLower(ch);
                    if (ch == '\'' && !text.Contains("'")) return ch;
                    if (ch == ' ' && pos > 0 && text[pos - 1] != ' ') return ch;
                    return (char)0;
                case CharacterValidation.EmailAddress:
                    if (char.IsLetterOrDigit(ch) && ch < 128) return ch;
                    if (ch == '@' && text.IndexOf('@') == -1) return ch;
                    if ("!#$%&'*+-/=?^_`{|}~".IndexOf(ch) != -1) return ch;
                    if (ch == '.' && pos > 0 && text[pos - 1] != '.') return ch;
                    return (char)0;
            }
            return ch;
        }

        /// <summary>Types one character at the caret (replacing the selection), as a key press in a focused field does.</summary>
        protected virtual void Append(char input)
        {
            if (m_ReadOnly || !InteractableAndActive()) return;
            if (input == '\n' && m_LineType != LineType.MultiLineNewline) return;
            int start = Math.Min(m_SelectAnchor, m_CaretPosition), end = Math.Max(m_SelectAnchor, m_CaretPosition);
            string without = m_Text.Remove(start, end - start);
            if (m_CharacterLimit > 0 && without.Length >= m_CharacterLimit) return;
            char ch = Validate(without, start, input);
            if (ch == 0) return;
            m_Text = without.Insert(start, ch.ToString());
            m_CaretPosition = m_SelectAnchor = start + 1;
            m_OnValueChanged.Invoke(m_Text);
            UpdateLabel();
        }
        bool InteractableAndActive() { return IsActive() && IsInteractable(); }

        /// <summary>Shows the text (or asterisks) in the text component and the placeholder when empty.</summary>
        public void ForceLabelUpdate() { UpdateLabel(); }
        protected void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_InputType == InputType.Password ? new string(m_AsteriskChar, m_Text.Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        protected override void OnEnable() { base.OnEnable(); EnforceContentType(); UpdateLabel(); }
        protected override void OnDisable() { if (m_AllowInput) DeactivateInputField(); base.OnDisable(); }

        /// <summary>Starts editing: focused, everything selected (typing replaces it).</summary>
        public void ActivateInputField()
        {
            // In this stub the edit starts at once and needs no text component. Unity's
            // ActivateInputField returns early without a text component with a font, and otherwise
            // only requests activation, so Unity's isFocused turns true on a later frame update.
            if (!InteractableAndActive() || m_AllowInput) return;
            m_AllowInput = true;
            m_WasCanceled = false;
            m_OriginalText = m_Text;
            m_SelectAnchor = 0;
            m_CaretPosition = m_Text.Length;
        }
        /// <summary>Ends editing: onEndEdit with the text (restored first if the edit was cancelled).</summary>
        public void DeactivateInputField()
        {
            if (!m_AllowInput) return;
            m_AllowInput = false;
            if (m_WasCanceled) text = m_OriginalText;
            m_CaretPosition = m_SelectAnchor = m_Text.Length;
            m_OnEndEdit.Invoke(m_Text);
        }
        public void MoveTextEnd(bool shift) { m_CaretPosition = m_Text.Length; if (!shift) m_SelectAnchor = m_CaretPosition; }
        public void MoveTextStart(bool shift) { m_CaretPosition = 0; if (!shift) m_SelectAnchor = 0; }
        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            ActivateInputField();
        }
        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            if (!isFocused) ActivateInputField();
        }
        /// <summary>Per frame while selected: the characters typed this frame (Input.inputString), Return ends a single-line edit, Escape cancels.</summary>
        public virtual void OnUpdateSelected(BaseEventData eventData)
        {
            if (!isFocused) return;
            if (Input.GetKeyDown(KeyCode.Escape)) { m_WasCanceled = true; DeactivateInputField(); return; }
            // Only Input.inputString, Escape and Return/Enter are read here. Unity's field handles
            // keyboard events, so arrow keys, Home/End, Delete and copy/paste work there and do
            // nothing in this stub.
            foreach (char c in Input.inputString)
            {
                // Backspace here always removes the last character of the whole text, whatever the
                // caret or selection. It goes through the text setter, so the result is validated
                // again. Unity deletes the selection or the character before the caret.
                if (c == '\b') { if (m_Text.Length > 0 && !m_ReadOnly) { text = m_Text.Substring(0, m_Text.Length - 1); } continue; }
                if ((c == '\n' || c == '\r') && m_LineType != LineType.MultiLineNewline) { DeactivateInputField(); return; }
                Append(c == '\r' ? '\n' : c);
            }
            if ((Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) && m_LineType != LineType.MultiLineNewline) DeactivateInputField();
            eventData.Use();
        }
        /// <summary>
        /// The drag handlers are empty in this stub, so dragging selects nothing; in Unity,
        /// dragging across the field selects text.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        /// <summary>
        /// Empty in this stub; Unity's InputField rebuilds its caret and selection drawing here
        /// before rendering.
        /// </summary>
        public virtual void Rebuild(CanvasUpdate update) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0; } }
        public virtual float preferredWidth { get { return m_TextComponent == null ? 0 : m_TextComponent.preferredWidth; } }
        public virtual float flexibleWidth { get { return -1; } }
        public virtual float minHeight { get { return 0; } }
        public virtual float preferredHeight { get { return m_TextComponent == null ? 0 : m_TextComponent.preferredHeight; } }
        public virtual float flexibleHeight { get { return -1; } }
        public virtual int layoutPriority { get { return 1; } }

        /// <summary>
        /// Stand-in side: what a user does typing into the field: select it through the EventSystem (the edit starts, all text
        /// selected), type each character (onValueChanged each time), then leave it (onEndEdit). False if it takes no input.
        /// </summary>
        public static bool SimulateTyping(InputField field, string typed)
        {
            if (field == null || !field.IsActive() || !field.IsInteractable()) return false;
            var es = EventSystem.EnsureCurrent();
            if (es.currentSelectedGameObject != field.gameObject) es.SetSelectedGameObject(field.gameObject);
            field.ActivateInputField();
            if (!field.isFocused) return false;
            if (!field.m_ReadOnly)
            {
                if (typed.Length == 0 && field.m_Text.Length > 0) field.text = "";
                foreach (char c in typed) field.Append(c);
            }
            es.SetSelectedGameObject(null);
            field.DeactivateInputField();
            return true;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public partial class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public partial class OptionData
        {
            [SerializeField] string m_Text;
            [SerializeField] Sprite m_Image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
            public string text { get { return m_Text; } set { m_Text = value; } }
            public Sprite image { get { return m_Image; } set { m_Image = value; } }
        }
        [Serializable]
        public partial class OptionDataList
        {
            [SerializeField] List<OptionData> m_Options = new List<OptionData>();
            public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }
        }
        [Serializable] public partial class DropdownEvent : UnityEvent<int> { }

        [SerializeField] RectTransform m_Template;
        [SerializeField] Text m_CaptionText;
        [SerializeField] Image m_CaptionImage;
        [SerializeField] Text m_ItemText;
        [SerializeField] Image m_ItemImage;
        [SerializeField] int m_Value;
        [SerializeField] OptionDataList m_Options = new OptionDataList();
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
        [SerializeField] float m_AlphaFadeSpeed = 0.15f;
        GameObject m_Dropdown;
        GameObject m_Blocker;

        public RectTransform template { get { return m_Template; } set { m_Template = value; } }
        public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
        public Image captionImage { get { return m_CaptionImage; } set { m_CaptionImage = value; RefreshShownValue(); } }
        public Text itemText { get { return m_ItemText; } set { m_ItemText = value; } }
        public Image itemImage { get { return m_ItemImage; } set { m_ItemImage = value; } }
        public List<OptionData> options { get { return m_Options.options; } set { m_Options.options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public float alphaFadeSpeed { get { return m_AlphaFadeSpeed; } set { m_AlphaFadeSpeed = value; } }
        public int value { get { return m_Value; } set { Set(value); } }
        public bool IsExpanded { get { return m_Dropdown != null; } }
        public void SetValueWithoutNotify(int input) { Set(input, false); }
        void Set(int value, bool sendCallback = true)
        {
            if (Application.isPlaying && (value == m_Value || options.Count == 0)) return;
            m_Value = Mathf.Clamp(value, 0, options.Count - 1);
            RefreshShownValue();
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }
        protected override void Start() { base.Start(); RefreshShownValue(); }
        protected override void OnDisable() { Hide(); base.OnDisable(); }

        public void RefreshShownValue()
        {
            OptionData data = options.Count > 0 ? options[Mathf.Clamp(m_Value, 0, options.Count - 1)] : new OptionData();
            if (m_CaptionText != null) m_CaptionText.text = data.text ?? "";
            if (m_CaptionImage != null) { m_CaptionImage.sprite = data.image; m_CaptionImage.enabled = m_CaptionImage.sprite != null; }
        }
        public void AddOptions(List<OptionData> options) { this.options.AddRange(options); RefreshShownValue(); }
        public void AddOptions(List<string> options) { foreach (var s in options) this.options.Add(new OptionData(s)); RefreshShownValue(); }
        public void AddOptions(List<Sprite> options) { foreach (var s in options) this.options.Add(new OptionData(s)); RefreshShownValue(); }
        public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }

        public virtual void OnPointerClick(PointerEventData eventData) { Show(); }
        public virtual void OnSubmit(BaseEventData eventData) { Show(); }
        public virtual void OnCancel(BaseEventData eventData) { Hide(); }

        /// <summary>
        /// Opens the list: "Dropdown List" (from the template if there is one) beside the template, holding one toggle per option
        /// named "Item i: text" under its content; clicking an item selects that option and closes the list. As in uGUI the list
        /// is drawn on a canvas of its own (sorting order 30000) over a full-screen "Blocker" under the root canvas, whose click closes it.
        /// </summary>
        public void Show()
        {
            // Without a template this stub builds a bare list of plain toggles. Unity needs a
            // valid template, and otherwise logs an error and opens nothing. This stub also
            // neither sizes nor positions the list inside the canvas, and it shows the list at
            // once without Unity's fade-in.
            if (!IsActive() || !IsInteractable() || m_Dropdown != null) return;
            Transform listParent = m_Template != null && m_Template.parent != null ? m_Template.parent : transform;
            Transform content;
            Toggle itemTemplate = null;
            if (m_Template != null)
            {
                m_Dropdown = Instantiate(m_Template.gameObject, listParent, false);
                m_Dropdown.name = "Dropdown List";
                m_Dropdown.SetActive(true);
                itemTemplate = m_Dropdown.GetComponentInChildren<Toggle>(true);
                content = itemTemplate != null ? itemTemplate.transform.parent : m_Dropdown.transform;
                if (itemTemplate != null) itemTemplate.gameObject.SetActive(false);
            }
            else
            {
                m_Dropdown = new GameObject("Dropdown List", typeof(RectTransform));
                m_Dropdown.transform.SetParent(listParent, false);
                content = m_Dropdown.transform;
            }
            for (int i = 0; i < options.Count; i++)
            {
                var data = options[i];
                GameObject item;
                Toggle toggle;
                if (itemTemplate != null)
                {
                    item = Instantiate(itemTemplate.gameObject, content, false);
                    item.SetActive(true);
                    toggle = item.GetComponent<Toggle>();
                    var text = m_ItemText != null ? FindCounterpart(itemTemplate.transform, item.transform, m_ItemText.transform) : null;
                    var t = text != null ? text.GetComponent<Text>() : item.GetComponentInChildren<Text>(true);
                    if (t != null) t.text = data.text ?? "";
                    var img = m_ItemImage != null ? FindCounterpart(itemTemplate.transform, item.transform, m_ItemImage.transform) : null;
                    if (img != null && img.GetComponent<Image>() != null) { img.GetComponent<Image>().sprite = data.image; img.GetComponent<Image>().enabled = data.image != null; }
                }
                else
                {
                    item = new GameObject("Item", typeof(RectTransform));
                    item.transform.SetParent(content, false);
                    item.AddComponent<Image>();
                    toggle = item.AddComponent<Toggle>();
                    var label = new GameObject("Item Label", typeof(RectTransform));
                    label.transform.SetParent(item.transform, false);
                    label.AddComponent<Text>().text = data.text ?? "";
                }
                item.name = "Item " + i + ": " + (data.text ?? "");
                toggle.SetIsOnWithoutNotify(i == m_Value);
                int index = i;
                toggle.onValueChanged.AddListener(on => OnSelectItem(index));
            }
            var canvas = GetComponentInParent<Canvas>();
            if (canvas != null)
            {
                var popup = m_Dropdown.GetComponent<Canvas>() ?? m_Dropdown.AddComponent<Canvas>();
                popup.overrideSorting = true;
                popup.sortingOrder = 30000;
                if (m_Dropdown.GetComponent<GraphicRaycaster>() == null) m_Dropdown.AddComponent<GraphicRaycaster>();
            }
            m_Blocker = new GameObject("Blocker", typeof(RectTransform));
            var blockerRect = (RectTransform)m_Blocker.transform;
            blockerRect.SetParent(canvas != null ? canvas.rootCanvas.transform : null, false);
            blockerRect.anchorMin = Vector2.zero; blockerRect.anchorMax = Vector2.one; blockerRect.sizeDelta = Vector2.zero;
            var blockerCanvas = m_Blocker.AddComponent<Canvas>();
            blockerCanvas.overrideSorting = true;
            blockerCanvas.sortingOrder = 29999;
            m_Blocker.AddComponent<GraphicRaycaster>();
            m_Blocker.AddComponent<Image>().color = Color.clear;
            m_Blocker.AddComponent<Button>().onClick.AddListener(Hide);
        }
        static Transform FindCounterpart(Transform templateRoot, Transform cloneRoot, Transform inTemplate)
        {
            if (!inTemplate.IsChildOf(templateRoot)) return null;
            var path = new List<int>();
            for (Transform t = inTemplate; t != templateRoot; t = t.parent) path.Insert(0, t.GetSiblingIndex());
            Transform c = cloneRoot;
            foreach (int i in path) { if (i >= c.childCount) return null; c = c.GetChild(i); }
            return c;
        }
        void OnSelectItem(int index)
        {
            value = index;
            Hide();
        }
        public void Hide()
        {
            if (m_Blocker != null) Destroy(m_Blocker);
            m_Blocker = null;
            // The list is destroyed at once, and alphaFadeSpeed is never used. Unity fades the
            // list out over alphaFadeSpeed seconds and destroys it afterwards. Because of the
            // early return, Select runs here only when a list was open, as in a call from
            // OnDisable with no list, whereas Unity's Hide always calls Select.
            if (m_Dropdown == null) return;
            var d = m_Dropdown;
            m_Dropdown = null;
            Destroy(d);
            Select();
        }
    }
}
