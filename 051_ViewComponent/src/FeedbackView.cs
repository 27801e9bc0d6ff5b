/*
 * Implements a feedback form of five toggles and a free-text field. OnCreate finds the child
 * controls by name, records the layout element's starting minimum height, hides the input field
 * and subscribes to each toggle's value changes. Every toggle recolours its label when switched.
 * The last toggle also shows or hides the input field and grows or shrinks the layout to match.
 * ToggleValues and InputValue let callers read or restore the whole form state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace ViewComponent
{
    /// <summary>
    /// 反馈
    /// </summary>
    public class FeedbackView : ViewBase
    {
        /// <summary>
        /// Each toggle's position here fixes its index in ToggleValues; the getter and setter must
        /// keep the same order.
        /// </summary>
        private Toggle _toggleRecErr;
        private Toggle _toggleResSlow;
        private Toggle _toggleUnreadable;
        private Toggle _toggleAnsErr;
        private Toggle _toggleOther;
        private LayoutElement _layoutElement;
        private InputField _inputField;

        /// <summary>
        /// Minimum height with the input field visible, read once in OnCreate before the field is
        /// first hidden.
        /// </summary>
        private float originHeight = 0f;
        private Color _normalColor;
        private Color _selectedColor;

        /// <summary>
        /// Maps each toggle to its label Text so the child lookup runs only once per toggle.
        /// </summary>
        private Dictionary<Toggle, Text> _cachedData = new Dictionary<Toggle, Text>();

        /// <summary>
        /// Always returns five flags in field order, as a new list on each read.
        /// </summary>
        public List<bool> ToggleValues
        {
            get
            {
                return new List<bool>()
                {
                    _toggleRecErr.isOn,
                    _toggleResSlow.isOn,
                    _toggleUnreadable.isOn,
                    _toggleAnsErr.isOn,
                    _toggleOther.isOn
                };
            }
            set
            {
                // Entries past index 4 are ignored, and a shorter list leaves the remaining
                // toggles as they were. Setting isOn on a Unity Toggle raises onValueChanged when
                // the value changes, so the subscriptions from OnCreate also recolour labels and
                // resize the form.
                for (int i = 0; i < value.Count; i++)
                {
                    switch (i)
                    {
                        case 0:
                            _toggleRecErr.isOn = value[i];
                            break;
                        case 1:
                            _toggleResSlow.isOn = value[i];
                            break;
                        case 2:
                            _toggleUnreadable.isOn = value[i];
                            break;
                        case 3:
                            _toggleAnsErr.isOn = value[i];
                            break;
                        case 4:
                            _toggleOther.isOn = value[i];
                            break;
                    }
                }
            }
        }

        public string InputValue
        {
            get
            {
                return _inputField.text;
            }
            set
            {
                _inputField.text = value;
            }
        }

        /// <summary>
        /// view创建时候调用
        /// </summary>
        public override void OnCreate()
        {
            base.OnCreate();
            this._toggleRecErr = Common.UIUtility.FindComponent<Toggle>("BtnRecErr", this.gameObject);
            this._toggleResSlow = Common.UIUtility.FindComponent<Toggle>("BtnResSlow", this.gameObject);
            this._toggleUnreadable = Common.UIUtility.FindComponent<Toggle>("BtnUnreadable", this.gameObject);
            this._toggleAnsErr = Common.UIUtility.FindComponent<Toggle>("BtnAnsErr", this.gameObject);
            this._toggleOther = Common.UIUtility.FindComponent<Toggle>("BtnOther", this.gameObject);
            this._inputField = Common.UIUtility.FindComponent<InputField>("InputField", this.gameObject);
            _layoutElement = GetComponent<LayoutElement>();
            originHeight = _layoutElement.minHeight;
            _normalColor = new Color(0f, 0.67f, 0.86f);
            _selectedColor = new Color(0.996f, 1f, 1f);

            // This runs after originHeight is captured, so the stored height still includes the
            // input field.
            SetInputFiledActive(false);

            // Only this toggle drives the input field's visibility; the others change only their
            // label colour.
            _toggleOther.onValueChanged.AsObservable().Subscribe(x =>
            {
                SetInputFiledActive(x);
                OnToggleValueChange(_toggleOther, x);
            });
            _toggleRecErr.onValueChanged.AsObservable().Subscribe(x =>
            {
                OnToggleValueChange(_toggleRecErr, x);
            });
            _toggleResSlow.onValueChanged.AsObservable().Subscribe(x =>
            {
                OnToggleValueChange(_toggleResSlow, x);
            });
            _toggleUnreadable.onValueChanged.AsObservable().Subscribe(x =>
            {
                OnToggleValueChange(_toggleUnreadable, x);
            });
            _toggleAnsErr.onValueChanged.AsObservable().Subscribe(x =>
            {
                OnToggleValueChange(_toggleAnsErr, x);
            });
        }

        private void SetInputFiledActive(bool active)
        {
            if (_inputField != null)
            {
                _inputField.gameObject.SetActive(active);
                if (_layoutElement != null)
                {
                    // Example: with originHeight 100, the field shown gives 100 and hidden gives
                    // 68. The value is always computed from originHeight, never from the current
                    // height, so repeated calls don't add up.
                    _layoutElement.minHeight = active ? originHeight : originHeight - 32;
                }
            }
        }

        private void OnToggleValueChange(Toggle toggle, bool isOn)
        {
            if (toggle != null)
            {
                Text txt = null;
                // A label is cached only when found, so a toggle without a "Text" child is
                // searched again on every change and left uncoloured.
                if (!_cachedData.TryGetValue(toggle, out txt))
                {
                    txt = Common.UIUtility.FindComponent<Text>("Text", toggle.gameObject);
                    if(txt != null)
                    {
                        _cachedData.Add(toggle, txt);
                    }
                }

                if(txt != null)
                {
                    txt.color = isOn ? _selectedColor : _normalColor;
                }
                
            }
        }
    }

}
