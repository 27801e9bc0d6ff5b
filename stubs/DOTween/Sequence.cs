// Stand-in for DOTween (DG.Tweening): sequences and the shortcuts 101 calls. A sequence runs its parts one after
// another from the frame after Play (intervals wait, appended tweens run in turn, callbacks are called) and calls its
// OnComplete at the end; DOFade tweens a canvas group's alpha, DOAnchorPosY a rect's y, DORotate a transform's angles.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Sequence : Tween
    {
        readonly List<object> m_Parts = new List<object>();
        Action m_OnComplete;
        float m_PartElapsed;

        internal Sequence()
        {
            Playing = false;
            DOTween.Add(this);
        }

        public Sequence AppendInterval(float interval) { m_Parts.Add(interval); return this; }
        public Sequence AppendCallback(TweenCallback callback) { m_Parts.Add(callback); return this; }

        public Sequence Append(Tween tween)
        {
            tween.Playing = false;
            m_Parts.Add(tween);
            return this;
        }

        public Sequence OnComplete(TweenCallback action) { m_OnComplete = () => action(); return this; }
        public Sequence Play() { Playing = true; return this; }

        internal override void Begin() { }
        internal override void Apply(float eased) { }

        internal override bool Step(float dt)
        {
            if (!Playing) return false;
            while (m_Parts.Count > 0)
            {
                var part = m_Parts[0];
                if (part is float)
                {
                    m_PartElapsed += dt;
                    dt = 0;
                    if (m_PartElapsed < (float)part) return false;
                    m_PartElapsed = 0;
                }
                else if (part is TweenCallback)
                {
                    ((TweenCallback)part)();
                }
                else
                {
                    var tween = (Tween)part;
                    tween.Playing = true;
                    if (tween.active) return false;
                }
                m_Parts.RemoveAt(0);
            }
            if (m_OnComplete != null) m_OnComplete();
            return true;
        }
    }

    public delegate void TweenCallback();

    public static class ShortcutExtensionsPlayerShell
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.alpha, 0, 0), v => target.alpha = v.x, new Vector3(endValue, 0, 0), duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return new Tweener(target, () => target.anchoredPosition, v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, v.y),
                new Vector3(0, endValue, 0), duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, true);
        }
    }
}
