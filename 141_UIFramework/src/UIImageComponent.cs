/*
 * Mirrors a UIImage control onto a Unity Image in both directions. Apply lets the base apply
 * common data first. It then copies type, color, raycast and mask settings, loads the sprite and
 * material asynchronously, and calls the caller's callback once both loads report back.
 * RefreshData goes the other way, reading the live Image and Mask into the control's data.
 * RefreshComponent caches the Image that RequireComponent guarantees.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace UIFramework
{
    [RequireComponent(typeof(UnityEngine.UI.Image))]
    public class UIImageComponent : UIControlBaseComponent
    {
        UnityEngine.UI.Image _imgCompl;

        protected override void Apply(UIControlBase ctrl, Action callback = null)
        {
            // The image work runs inside the base's completion callback, so the base settings are
            // in place first.
            base.Apply(ctrl, () =>
            {
                if (_imgCompl != null && ctrl is UIImage)
                {
                    UIImage img = ctrl as UIImage;
                    _imgCompl.type = img.ImageType;
                    _imgCompl.color = img.Color;
                    _imgCompl.raycastTarget = img.RaycastTarget;

                    bool showMask = img.Mask;
                    // A Mask is added on demand. When Mask is false this code leaves any existing
                    // Mask component in place.
                    if (showMask)
                    {
                        Mask mask = _imgCompl.GetComponent<Mask>();
                        if (mask == null)
                        {
                            mask = _imgCompl.gameObject.AddComponent<Mask>();
                        }
                        mask.showMaskGraphic = img.ShowMaskGraphic;
                    }

                    // This counter joins the two loads. Whichever finishes first raises it to 1
                    // and returns; the second raises it to 2 and fires the callback.
                    int completedIndex = 0;
                    Action completedAct = () =>
                    {
                        completedIndex++;
                        if (completedIndex < 2)
                        {
                            return;
                        }
                        if (callback != null)
                        {
                            callback();
                        }
                    };

                    LoadAsset<Sprite>(ctrl.Resource, (res, info) =>
                    {
                        _imgCompl.sprite = res;
                        completedAct();
                    });

                    LoadAsset<Material>(ctrl.Material, (res, info) =>
                    {
                        _imgCompl.material = res;
                        completedAct();
                    });
                }
                else
                {
                    // Even with no Image or a non-image control, the callback still fires, so
                    // callers waiting on Apply are released.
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
            if (_imgCompl == null)
            {
                _imgCompl = gameObject.GetComponent<UnityEngine.UI.Image>();
            }
        }

        protected override void RefreshData()
        {
            base.RefreshData();
            if (_imgCompl != null && UIControl is UIImage)
            {
                UIImage img = UIControl as UIImage;
                var res = string.Empty;
                var mat = string.Empty;
                Image.Type imgType = Image.Type.Simple;
                // The Image's type is read only when a sprite is set; with no sprite the control
                // records Simple.
                if (_imgCompl.sprite != null)
                {
                    res = _imgCompl.sprite.name;
                    imgType = _imgCompl.type;
                }
                if (_imgCompl.material != null)
                {
                    // Names are stored because Apply later passes Resource and Material to
                    // LoadAsset.
                    mat = _imgCompl.material.name;
                }
                img.Resource = res;
                img.Material = mat;
                img.ImageType = imgType;
                img.Color = _imgCompl.color;
                img.RaycastTarget = _imgCompl.raycastTarget;

                // The Mask is looked up on this GameObject, the same object Apply adds it to.
                Mask mask = gameObject.GetComponent<Mask>();
                img.Mask = mask != null;
                if(mask != null)
                {
                    img.ShowMaskGraphic = mask.showMaskGraphic;
                }
            }

        }

        protected override UIControlBase CreateControl()
        {
            return new UIImage(gameObject.GetInstanceID());
        }


    }
}
