/*
 * Keeps a Unity InputField and a UIInputField control in step, on top of UISelectableComponent.
 * Apply waits for the base selectable settings, then copies limit, type, text, caret, selection
 * and read-only settings onto the component. It queues the text and placeholder lookups through
 * DelayApply and, one frame later in a coroutine, moves the target graphic to the first sibling.
 * RefreshData reads all of these back into the control, passing rootCompl's transform with the
 * text and placeholder references.
 */
using Common;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UIFramework
{
    [RequireComponent(typeof(InputField))]
    public class UIInputFieldComponent : UISelectableComponent
    {
        InputField _inputFieldCompl = null;

        protected override void Apply(UIControlBase ctrl, Action callback = null)
        {
            base.Apply(ctrl, () =>
            {
                if (_inputFieldCompl != null && ctrl is UIInputField)
                {
                    UIInputField inputFieldCtrl = ctrl as UIInputField;

                    // Text is assigned after characterLimit, contentType and lineType, so the
                    // component processes this text under this apply's limit and type.
                    _inputFieldCompl.characterLimit = inputFieldCtrl.CharacterLimit;
                    _inputFieldCompl.contentType = inputFieldCtrl.ContentType;
                    _inputFieldCompl.lineType = inputFieldCtrl.LineType;
                    _inputFieldCompl.text = inputFieldCtrl.Text;
                    _inputFieldCompl.caretBlinkRate = inputFieldCtrl.CaretBlinkRate;
                    _inputFieldCompl.caretWidth = inputFieldCtrl.CaretWidth;
                    _inputFieldCompl.customCaretColor = inputFieldCtrl.CustomCaretColor;
                    _inputFieldCompl.caretColor = inputFieldCtrl.CaretColor;
                    _inputFieldCompl.selectionColor = inputFieldCtrl.SelectionColor;
                    _inputFieldCompl.shouldHideMobileInput = inputFieldCtrl.HideMobileInput;
                    _inputFieldCompl.readOnly = inputFieldCtrl.ReadOnly;

                    // textComponent and placeholder are found from rootCompl's transform inside
                    // DelayApply rather than right away.
                    DelayApply(() =>
                    {
                        _inputFieldCompl.textComponent = inputFieldCtrl.GetTextComponent(rootCompl.transform);
                        _inputFieldCompl.placeholder = inputFieldCtrl.GetPlaceholder(rootCompl.transform);
                    });

                    // After one frame, the target graphic, when one is set, becomes the first
                    // sibling, so Unity's UI draws it before, and therefore behind, its siblings.
                    Timing.RunCoroutine(MyCoroutine.Instance.WaitFrame(1, () =>
                    {
                        if (_inputFieldCompl.targetGraphic != null)
                        {
                            _inputFieldCompl.targetGraphic.transform.SetAsFirstSibling();
                        }
                    }));
                }

                // The callback is called at once and does not wait for the delayed lookups or the
                // one-frame coroutine.
                if (callback != null)
                {
                    callback();
                }
            });
        }

        protected override void RefreshData()
        {
            base.RefreshData();

            if (_inputFieldCompl != null && UIControl is UIInputField)
            {
                UIInputField inputFieldCtrl = UIControl as UIInputField;

                // Reading order does not matter here because reads change no component state; only
                // the apply side depends on order.
                inputFieldCtrl.Text = _inputFieldCompl.text;
                inputFieldCtrl.CharacterLimit = _inputFieldCompl.characterLimit;
                inputFieldCtrl.ContentType = _inputFieldCompl.contentType;
                inputFieldCtrl.LineType = _inputFieldCompl.lineType;
                inputFieldCtrl.CaretBlinkRate = _inputFieldCompl.caretBlinkRate;
                inputFieldCtrl.CaretWidth = _inputFieldCompl.caretWidth;
                inputFieldCtrl.CustomCaretColor = _inputFieldCompl.customCaretColor;
                inputFieldCtrl.CaretColor = _inputFieldCompl.caretColor;
                inputFieldCtrl.SelectionColor = _inputFieldCompl.selectionColor;
                inputFieldCtrl.HideMobileInput = _inputFieldCompl.shouldHideMobileInput;
                inputFieldCtrl.ReadOnly = _inputFieldCompl.readOnly;

                // The references are handed over with rootCompl's transform, the same root Apply
                // uses to look them up again.
                inputFieldCtrl.SetTextComponent(_inputFieldCompl.textComponent, rootCompl.transform);
                inputFieldCtrl.SetPlaceholder(_inputFieldCompl.placeholder, rootCompl.transform);
            }
        }

        protected override void RefreshComponent()
        {
            base.RefreshComponent();

            if (_inputFieldCompl == null)
            {
                // Looked up once and cached; RequireComponent makes Unity add an InputField when
                // this component is added.
                _inputFieldCompl = gameObject.GetComponent<InputField>();
            }
        }

        protected override UIControlBase CreateControl()
        {
            // The new control is given this GameObject's instance ID.
            return new UIInputField(gameObject.GetInstanceID());
        }
    }
}
