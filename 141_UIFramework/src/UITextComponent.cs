/*
 * Keeps a Unity Text and a UIText control in step. After the base finishes, Apply copies text,
 * size, color, alignment, style, spacing, overflow and raycast settings onto the Text. It also
 * syncs the Gradient component, then loads the font and reports completion. RefreshData reads the
 * same settings, the font name and any Gradient back into the control's data. RefreshComponent
 * caches the Text that RequireComponent guarantees.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UIFramework
{
    [RequireComponent(typeof(UnityEngine.UI.Text))]
    public class UITextComponent : UIControlBaseComponent
    {
        UnityEngine.UI.Text _textCompl;

        /// <summary>
        /// Gradient is a component on this object. It is added on demand and removed when
        /// HasGradient is false.
        /// </summary>
        protected override void Apply(UIControlBase ctrl, Action callback = null)
        {
            base.Apply(ctrl, () =>
            {
                if (_textCompl != null && ctrl is UIText)
                {
                    UIText textCtrl = ctrl as UIText;
                    _textCompl.text = textCtrl.Content;
                    _textCompl.fontSize = textCtrl.FontSize;
                    _textCompl.color = textCtrl.FontColor;

                    _textCompl.alignment = textCtrl.Alignment;
                    _textCompl.supportRichText = textCtrl.RichText;
                    _textCompl.fontStyle = textCtrl.FontStyle;
                    _textCompl.lineSpacing = textCtrl.LineSpacing;
                    _textCompl.horizontalOverflow = textCtrl.HorizontalOverflow;
                    _textCompl.verticalOverflow = textCtrl.VerticalOverflow;
                    _textCompl.raycastTarget = textCtrl.RayCastTarget;

                    // An existing Gradient is reused before a new one is added, so repeated Apply
                    // calls never stack duplicates.
                    Gradient gradientCpl = textCtrl.HasGradient?this.GetComponent<Gradient>() ?? this.gameObject.AddComponent<Gradient>() : null;
                    if (!textCtrl.HasGradient)
                    {
                        Gradient staleGradient = this.GetComponent<Gradient>();
                        if (staleGradient != null)
                        {
                            // DestroyImmediate removes the component at once rather than at frame
                            // end, so a RefreshData in the same frame no longer finds it.
                            DestroyImmediate(staleGradient);
                        }
                    }

                    if (gradientCpl != null)
                    {
                        gradientCpl.topColor = textCtrl.TopColor;
                        gradientCpl.bottomColor = textCtrl.BottomColor;
                    }

                    // Only the font is loaded, so the threshold is 1 and the first completion
                    // fires the callback. Adding another load means raising this threshold.
                    int completedIndex = 0;
                    Action completedAct = () =>
                    {
                        completedIndex++;
                        if (completedIndex < 1)
                        {
                            return;
                        }
                        if (callback != null)
                        {
                            callback();
                        }
                    };
                    
                    LoadAsset<Font>(textCtrl.ResFont, (res, info) =>
                    {
                        // If the load yields nothing but a name was given, the built-in Arial font
                        // is used. With no name, the Text is left without a font.
                        Font tFont = null;
                        if (res != null)
                        {
                            tFont = res;
                        }
                        else
                        {
                            if (textCtrl.ResFont != null)
                            {
                                tFont = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
                            }
                        }
                        _textCompl.font = tFont;
                        completedAct();
                    });
                }
                else
                {
                    // The callback fires even with no Text or a non-text control, so callers
                    // waiting on Apply are released.
                    if (callback != null)
                    {
                        callback();
                    }
                }
            });
        }

        protected override void RefreshComponent()
        {
            base.RefreshComponent();
            if (_textCompl == null)
            {
                _textCompl = gameObject.GetComponent<UnityEngine.UI.Text>();
            }
        }

        protected override void RefreshData()
        {
            base.RefreshData();
            if (_textCompl != null && UIControl is UIText)
            {
                UIText textCtrl = UIControl as UIText;
                textCtrl.Content = _textCompl.text;
                textCtrl.FontColor = _textCompl.color;
                textCtrl.FontSize = _textCompl.fontSize;

                textCtrl.Alignment = _textCompl.alignment;
                textCtrl.FontStyle = _textCompl.fontStyle;
                textCtrl.LineSpacing = _textCompl.lineSpacing;
                textCtrl.RichText = _textCompl.supportRichText;
                textCtrl.HorizontalOverflow = _textCompl.horizontalOverflow;
                textCtrl.VerticalOverflow = _textCompl.verticalOverflow;
                textCtrl.RayCastTarget = _textCompl.raycastTarget;
                // Null is stored when the Text has no font, and Apply then leaves the Text's font
                // unset.
                string strFont = null;
                if (_textCompl.font != null)
                {
                    strFont = _textCompl.font.name;
                }
                textCtrl.ResFont = strFont;

                // The Gradient is looked up on the same GameObject that Apply adds it to or
                // removes it from, and its presence alone sets HasGradient.
                Gradient gradientCpl = _textCompl.GetComponent<Gradient>();
                textCtrl.HasGradient = gradientCpl != null;
                if(gradientCpl != null)
                {
                    textCtrl.TopColor = gradientCpl.topColor;
                    textCtrl.BottomColor = gradientCpl.bottomColor;
                }
            }
        }

        protected override UIControlBase CreateControl()
        {
            // The control's ID is the GameObject's instance ID, matching the other component
            // types.
            return new UIText(gameObject.GetInstanceID());
        }
    }
}
