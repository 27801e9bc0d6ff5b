/*
 * Shows a click effect image, placed via Position, that fades out after ShowInFade. The image
 * starts transparent. ShowInFade resets alpha to 1, and FixedUpdate lowers it by fadeSpeed on each
 * physics step while it is still positive.
 */
using UnityEngine;
using Common;
using UnityEngine.UI;

namespace ViewComponent
{
    public class ClickEffectView : ViewBase
    {
        private RectTransform _effect;
        private Image _effectImg;

        public Vector2 Position
        {
            set
            {
                _effect.anchoredPosition = value;
            }
            get
            {
                return _effect.anchoredPosition;
            }
        }

        public override void OnCreate()
        {
            base.OnCreate();
            _effect = UIUtility.FindComponent<RectTransform>("effect", gameObject);
            _effectImg = UIUtility.FindComponent<Image>("effect", _effect.gameObject);
            SetEffectAlpha(0);
        }

        /// <summary>
        /// At 0.05 per step, a fade from 1 takes about 20 fixed steps, so its duration follows the
        /// fixed timestep.
        /// </summary>
        private float fadeSpeed = 0.05f;
        private float alpha;
        public void ShowInFade()
        {
            alpha = 1;
        }

        private void FixedUpdate()
        {
            if(alpha > 0)
            {
                alpha -= fadeSpeed;
                SetEffectAlpha(alpha);
            }
        }

        private void SetEffectAlpha(float a)
        {
            // Color is a struct, so it is copied, edited and written back for the change to reach
            // the Image.
            Color c = _effectImg.color;
            c.a = a;
            _effectImg.color = c;
        }
    }
}
