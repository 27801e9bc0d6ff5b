// Stand-in for DOTween (DG.Tweening): the shortcut extensions on engine types that the built parts call.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, true);
        }

        /// <summary>Completes the tweens started on this component's transform (or rect); the number completed.</summary>
        public static int DOComplete(this Component target)
        {
            return DOTween.Complete(target) + (target is Transform ? 0 : DOTween.Complete(target.transform));
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return new Tweener(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration);
        }

        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.anchoredPosition3D, v => target.anchoredPosition3D = v, endValue, duration);
        }
    }
}
