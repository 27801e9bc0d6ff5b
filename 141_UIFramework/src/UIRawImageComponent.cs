/*
 * A Unity component that syncs a RawImage with a UIRawImage control in both directions. Apply
 * pushes the control's colour and texture onto the RawImage, loading the texture by its Resource
 * name. RefreshData pulls the RawImage's current colour and texture name back into the control.
 * RefreshComponent caches the RawImage, and both directions skip their work while that cache is
 * null.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIFramework
{
    /// <summary>
    /// UI图片(RawImage）组件
    /// </summary>
    [RequireComponent(typeof(RawImage))]
    public class UIRawImageComponent : UIControlBaseComponent
    {
        /// <summary>
        /// Cached by RefreshComponent and null until that has run.
        /// </summary>
        RawImage _imgCompl;   

        protected override void Apply(UIControlBase ctrl, System.Action callback = null)
        {
            // The work below runs as the completion callback handed to base.Apply.
            base.Apply(ctrl, delegate ()
            {
                if (_imgCompl != null && ctrl is UIRawImage)
                {
                    UIRawImage imgCtrl = ctrl as UIRawImage;
                    _imgCompl.color = imgCtrl.Color;

                    // Counts finished loads, and the callback fires once the count reaches the
                    // number of loads started. With the single texture load here, the load
                    // callback moves the count from 0 to 1, and 1 >= 1 fires the callback.
                    int completedIndex = 0;
                    System.Action completedAct = delegate ()
                    {
                        completedIndex++;
                        if (completedIndex >= 1)
                        {
                            if (callback != null)
                            {
                                callback();
                            }
                        }
                    };

                    LoadAsset<Texture2D>(ctrl.Resource, delegate (Texture2D res, string info)
                    {
                        _imgCompl.texture = res;
                        completedAct();
                    });
                }
                else
                {
                    // Completion is still signalled when there is nothing to apply, so a caller
                    // waiting on callback gets it.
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
                _imgCompl = gameObject.GetComponent<RawImage>();
            }
        }

        protected override void RefreshData()
        {
            base.RefreshData();

            if (_imgCompl != null && UIControl is UIRawImage)
            {
                UIRawImage imgCtrl = UIControl as UIRawImage;
                string resource = string.Empty;
                // A missing texture is recorded as the empty string rather than null.
                if (_imgCompl.texture != null)
                {
                    resource = _imgCompl.texture.name;
                }
                imgCtrl.Resource = resource;
                imgCtrl.Color = _imgCompl.color;
            }
        }

        protected override UIControlBase CreateControl()
        {
            // The GameObject's instance ID becomes the control id.
            return new UIRawImage(this.gameObject.GetInstanceID());
        }
    }
}
