/*
 * Syncs a Unity Selectable with a UISelectable control and is the layer that the dropdown, input
 * field, scrollbar, slider and toggle components here derive from. Apply runs after the underlying
 * base apply and copies interactable, transition, colors, animation triggers and navigation. It
 * queues the target graphic lookup through DelayApply and, if the control has sprite-swap data,
 * loads three sprites before it assigns the SpriteState and calls the callback. RefreshData reads
 * every one of these back into the control.
 */
using Common;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UIFramework
{
    [RequireComponent(typeof(Selectable))]
    public class UISelectableComponent : UIControlBaseComponent
    {
        Selectable _selectableCompl = null;

        protected override void Apply(UIControlBase ctrl, Action callback = null)
        {
            base.Apply(ctrl, () =>
            {
                if (_selectableCompl != null && ctrl is UISelectable)
                {
                    UISelectable selectableCtrl = ctrl as UISelectable;

                    _selectableCompl.interactable = selectableCtrl.Interactable;
                    _selectableCompl.transition = selectableCtrl.Transition;
                    _selectableCompl.colors = selectableCtrl.Colors;
                    _selectableCompl.animationTriggers = selectableCtrl.AnimationTriggers;
                    _selectableCompl.navigation = selectableCtrl.Navigation;
                    DelayApply(() =>
                    {
                        _selectableCompl.targetGraphic = selectableCtrl.GetTargetGraphic(rootCompl.transform);
                    });

                    // With sprite-swap data, the caller's callback waits for the sprite loads.
                    // Derived components do their work inside that callback, so their work waits
                    // as well.
                    SpriteSwapData spriteSwapData = selectableCtrl.GetSpriteState();
                    if (spriteSwapData != null)
                    {
                        // SpriteState is a struct, but the lambdas below capture this one variable
                        // rather than copies, so the final assignment sees all three sprites.
                        SpriteState spriteState = new SpriteState();
                        // The count must reach 3, one per LoadAsset call. For example: highlighted
                        // finishes (1), then disabled (2), then pressed (3), and only then is the
                        // state set. Adding a fourth sprite means raising the threshold.
                        int completedIndex = 0;

                        Action completedAct = () =>
                        {
                            completedIndex++;
                            if (completedIndex >= 3)
                            {
                                _selectableCompl.spriteState = spriteState;
                                if (callback != null)
                                {
                                    callback();
                                }
                            }
                        };

                        // The three loads are started one after another without waiting; each
                        // callback fills its own slot and reports in, in any order.
                        LoadAsset<Sprite>(spriteSwapData.highlightedSpriteRes, (res,info) =>
                         {
                             spriteState.highlightedSprite = res;
                             completedAct();
                         });

                        LoadAsset<Sprite>(spriteSwapData.pressedSpriteRes, (res, info) =>
                        {
                            spriteState.pressedSprite = res;
                            completedAct();
                        });

                        LoadAsset<Sprite>(spriteSwapData.disabledSpriteRes, (res, info) =>
                        {
                            spriteState.disabledSprite = res;
                            completedAct();
                        });

                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                }
                else
                {
                    // A missing Selectable or a control that is not a UISelectable still calls the
                    // callback, so derived Apply chains go on.
                    if (callback != null)
                    {
                        callback();
                    }
                }
            });
        }

        protected override void RefreshData()
        {
            base.RefreshData();

            if (_selectableCompl != null && UIControl is UISelectable)
            {
                UISelectable selectableCtrl = UIControl as UISelectable;
                selectableCtrl.Interactable = _selectableCompl.interactable;
                selectableCtrl.Transition = _selectableCompl.transition;
                selectableCtrl.Colors = _selectableCompl.colors;
                selectableCtrl.AnimationTriggers = _selectableCompl.animationTriggers;
                selectableCtrl.Navigation = _selectableCompl.navigation;
                // The component's current SpriteState goes to the control as one value, where
                // Apply rebuilt it from three separate loads.
                selectableCtrl.SetSpriteState(_selectableCompl.spriteState);
                selectableCtrl.SetTargetGraphic(_selectableCompl.targetGraphic, rootCompl.transform);
            }
        }

        protected override void RefreshComponent()
        {
            base.RefreshComponent();

            if (_selectableCompl == null)
            {
                // Looked up once and cached; RequireComponent makes Unity add a Selectable when
                // this component is added.
                _selectableCompl = gameObject.GetComponent<Selectable>();
            }
        }

        protected override UIControlBase CreateControl()
        {
            return new UISelectable(gameObject.GetInstanceID());
        }
    }
}
