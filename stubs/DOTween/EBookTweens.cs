// Stand-in for DOTween (DG.Tweening): the getter/setter delegates of DOTween.To, OnComplete on any tween, and the
// shortcuts 031 calls: DOAnchorPos on a rect, DOMove/DOMoveX/DOLocalMove on a transform, DOColor on an image (its
// colour blended from the one it has when the tween starts).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>Calls the action once the tween has reached its end (or is completed).</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensionsEBook
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return new Tweener(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => target.position, v => target.position = new Vector3(v.x, target.position.y, target.position.z),
                new Vector3(endValue, 0, 0), duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            Color start = target.color;
            // The tween runs a fraction from 0 to 1; the start colour is taken when it begins.
            return new Tweener(target, () => { start = target.color; return Vector3.zero; },
                v => target.color = Color.Lerp(start, endValue, v.x), Vector3.right, duration);
        }
    }
}
