/*
 * Wraps a uGUI InputField found on the same GameObject as a control, exposing its text, content,
 * input and line types, caret, selection and read-only settings as properties that read and write
 * the field directly. OnAwake must run first: it fetches the InputField, forwards its end-edit and
 * value-changed events to this control's own events, and builds the ControlSelectable used by
 * transition skins. The Image, Placeholder and Text child controls are assigned from outside after
 * initialization, and OnStart expects Text to be set by then. Changing a type setting cycles the
 * GameObject's active state so the field picks it up.
 */
using UICommon._3dpControl.ControlTransition;
using Newtonsoft.Json;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityImage;
using UnityText;
using Tomato;
using Color = UnityEngine.Color;
using InputField = UnityEngine.UI.InputField;

namespace UnityInputField
{
    [Autofac.Register(typeof(Common._3dpControl.IControl), "UnityInputField")]
    public class UnityInputField : Common._3dpControl.Control
    {
        public UnityImage.UnityImage Image;
        public UnityText.UnityText Placeholder;
        public UnityText.UnityText Text;

        public ControlSelectable ControlSelectable { get; set; }

        private InputField _inputField;


        /// <summary>
        /// The listeners added in OnAwake read this property at each event, so assigning a new
        /// event object later still receives edits, while assigning null silently drops them.
        /// </summary>
        [JsonIgnore] public InputField.SubmitEvent OnSubmitEndEvent { get; set; } = new InputField.SubmitEvent();
        public InputField.OnChangeEvent OnValueChangeEvent { get; set; } = new InputField.OnChangeEvent();
        /// <summary>
        /// Like every property below, this reads _inputField, which stays null until OnAwake has
        /// run, so any access before that throws.
        /// </summary>
        public string Content
        {
            get => this._inputField.text;
            set => this._inputField.text = value;
        }

        public InputField.ContentType ContentType
        {
            get => this._inputField.contentType;
            set
            {
                this._inputField.contentType = value;
                ForceRefreash();
            }
        }

        public InputField.InputType InputType
        {
            get => this._inputField.inputType;
            set
            {
                this._inputField.inputType = value;
                ForceRefreash();
            }
        }

        public InputField.LineType LineType
        {
            get => this._inputField.lineType;
            set
            {
                this._inputField.lineType = value;
                ForceRefreash();
            }
        }

        public float CaretBlinkRate
        {
            get => this._inputField.caretBlinkRate;
            set => this._inputField.caretBlinkRate = value;
        }

        public int CaretWidth
        {
            get => this._inputField.caretWidth;
            set => this._inputField.caretWidth = value;
        }

        public Color CaretColor
        {
            get => this._inputField.caretColor;
            set
            {
                // Unity's InputField ignores caretColor unless customCaretColor is true, so the
                // flag is set before the color.
                this._inputField.customCaretColor = true;
                this._inputField.caretColor = value;
            }
        }

        public Color SelectionColor
        {
            get => this._inputField.selectionColor;
            set => this._inputField.selectionColor = value;
        }

        public bool HideMobileInput
        {
            get => this._inputField.shouldHideMobileInput;
            set => this._inputField.shouldHideMobileInput = value;
        }

        public bool ReadOnly
        {
            get => this._inputField.readOnly;
            set => this._inputField.readOnly = value;
        }


        protected override void OnAwake()
        {
            base.OnAwake();
            this._inputField = base.GetComponent<InputField>();

            this._inputField.onEndEdit.AddListener((val) =>
            {
                OnSubmitEndEvent?.Invoke(val);
            });
            this._inputField.onValueChanged.AddListener((val) =>
            {
                OnValueChangeEvent?.Invoke(val);
            });
            this.ControlSelectable = new ControlSelectable(this._inputField);
        }

        protected override void OnStart()
        {
            base.OnStart();

            this.Text.HideInspectorProperty("text");
        }

        /// <summary>
        /// Turning the object off and on runs the component's disable and enable handling so the
        /// new type setting is reapplied; the last call restores the earlier activeSelf, so an
        /// object that was hidden stays hidden.
        /// </summary>
        private void ForceRefreash()
        {
            var active = this._inputField.gameObject.activeSelf;
            this._inputField.gameObject.SetActive(false);
            this._inputField.gameObject.SetActive(true);
            this._inputField.gameObject.SetActive(active);
        }
    }
}
