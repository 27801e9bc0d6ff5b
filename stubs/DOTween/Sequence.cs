// Stand-in for DOTween (DG.Tweening): sequences and the shortcuts 101 calls. A sequence runs its parts one after
// another from the frame after it is made (intervals wait, appended tweens run in turn, callbacks are called); tweens
// and callbacks inserted at a time start then, beside the others (031); it calls its OnComplete at the end; DOFade tweens a canvas group's alpha, DOAnchorPosY a rect's y, DORotate a transform's angles.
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

        readonly List<KeyValuePair<float, object>> m_Inserts = new List<KeyValuePair<float, object>>();
        readonly List<Tween> m_Inserted = new List<Tween>();
        float m_Elapsed;

        internal Sequence()
        {
            DOTween.Add(this);
        }

        public Sequence Insert(float atPosition, Tween tween)
        {
            tween.Playing = false;
            m_Inserts.Add(new KeyValuePair<float, object>(atPosition, tween));
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            m_Inserts.Add(new KeyValuePair<float, object>(atPosition, callback));
            return this;
        }

        public Sequence AppendInterval(float interval) { m_Parts.Add(interval); return this; }
        public Sequence AppendCallback(TweenCallback callback) { m_Parts.Add(callback); return this; }

        /// <summary>
        /// An appended tween starts here once the parts appended before it are done, whatever the
        /// inserted tweens do; in DOTween, Append places it at the sequence's current duration,
        /// which an Insert ending later has already lengthened.
        /// </summary>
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
            m_Elapsed += dt;
            foreach (var insert in m_Inserts.ToArray())
            {
                if (insert.Key > m_Elapsed) continue;
                m_Inserts.Remove(insert);
                if (insert.Value is TweenCallback) ((TweenCallback)insert.Value)();
                else { ((Tween)insert.Value).Playing = true; m_Inserted.Add((Tween)insert.Value); }
            }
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
            if (m_Inserts.Count > 0 || m_Inserted.Exists(t => t.active)) return false;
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

        /// <summary>
        /// No RotateMode parameter here; DOTween's DORotate takes one, defaulting to
        /// RotateMode.Fast.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, true);
        }
    }
}
