// Stand-in for DOTween (DG.Tweening), written from its callers in the tree: a tween moves a value from where its target
// is when it starts to an end value over a duration, eased (DOTween's default ease, out-quad), one step a frame in
// Update (scaled time) on one hidden runner object; it starts on the frame after it is made, ends at its end value and
// is then killed. Tweens are kept by their target, so DOComplete/DOKill on a target reach its tweens.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>A running tween (Tweener and, once callers need one, Sequence derive from it).</summary>
    public abstract class Tween
    {
        internal object Target;
        internal float Duration;
        internal float Elapsed;
        internal bool Started;
        internal bool Playing = true;

        /// <summary>Whether it is still running (not completed or killed).</summary>
        public bool active { get; internal set; } = true;

        /// <summary>Whether it plays backwards; tweens here only play forwards.</summary>
        public bool isBackwards;

        internal TweenCallback onComplete;

        /// <summary>Whether it is running and not paused.</summary>
        public bool IsPlaying() { return active && Playing; }

        /// <summary>Calls the OnComplete callback once, when the tween has reached its end.</summary>
        internal void Completed()
        {
            var callback = onComplete;
            onComplete = null;
            if (callback != null) callback();
        }

        /// <summary>Takes the start value from the target, the first time it steps.</summary>
        internal abstract void Begin();

        /// <summary>Sets the target at an eased fraction (0-1) of the way.</summary>
        internal abstract void Apply(float eased);

        internal static float OutQuad(float t) { return -t * (t - 2f); }

        /// <summary>Advances by dt seconds; true when it has reached its end.</summary>
        internal virtual bool Step(float dt)
        {
            if (!Started) { Begin(); Started = true; }
            if (!Playing) return false;
            Elapsed += dt;
            float t = Duration <= 0f ? 1f : Mathf.Clamp01(Elapsed / Duration);
            Apply(OutQuad(t));
            return t >= 1f;
        }

        /// <summary>Jumps to the end value and ends.</summary>
        internal void Finish()
        {
            if (!active) return;
            if (!Started) { Begin(); Started = true; }
            Apply(1f);
            active = false;
            Completed();
        }
    }

    /// <summary>A tween of one value (a transform's scale, rotation; a rect's size or place...).</summary>
    public class Tweener : Tween
    {
        readonly Func<Vector3> m_Getter;
        readonly Action<Vector3> m_Setter;
        readonly Vector3 m_End;
        readonly bool m_Angles;
        Vector3 m_Start;

        internal Tweener(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration, bool angles = false)
        {
            Target = target;
            m_Getter = getter;
            m_Setter = setter;
            m_End = end;
            Duration = duration;
            m_Angles = angles;
            DOTween.Add(this);
        }

        internal override void Begin() { m_Start = m_Getter(); }

        internal override void Apply(float eased)
        {
            if (m_Angles)
                m_Setter(new Vector3(Mathf.LerpAngle(m_Start.x, m_End.x, eased), Mathf.LerpAngle(m_Start.y, m_End.y, eased), Mathf.LerpAngle(m_Start.z, m_End.z, eased)));
            else
                m_Setter(Vector3.LerpUnclamped(m_Start, m_End, eased));
        }
    }

    /// <summary>The tween manager: steps every active tween each frame.</summary>
    public static class DOTween
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();
        static Runner s_Runner;

        internal static void Add(Tween t)
        {
            if (s_Runner == null)
            {
                var go = new GameObject("[DOTween]") { hideFlags = HideFlags.HideAndDontSave };
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_Runner = go.AddComponent<Runner>();
            }
            s_Tweens.Add(t);
        }

        /// <summary>A new sequence; it starts on the next frame (DOTween's autoplay; Play is then harmless).</summary>
        public static Sequence Sequence() { return new Sequence(); }

        /// <summary>A tween of any float the getter and setter reach (031 fades canvas groups through it).</summary>
        public static Tweener To(DG.Tweening.Core.DOGetter<float> getter, DG.Tweening.Core.DOSetter<float> setter, float endValue, float duration)
        {
            return new Tweener(null, () => new Vector3(getter(), 0, 0), v => setter(v.x), new Vector3(endValue, 0, 0), duration);
        }

        /// <summary>Completes every tween of the target (jumps them to their end); the number completed.</summary>
        public static int Complete(object target)
        {
            int n = 0;
            foreach (var t in s_Tweens.ToArray())
                if (t.active && Equals(t.Target, target)) { t.Finish(); n++; }
            s_Tweens.RemoveAll(t => !t.active);
            return n;
        }

        static void Update(float dt)
        {
            foreach (var t in s_Tweens.ToArray())
            {
                // A tween whose target object was destroyed ends with it.
                var o = t.Target as UnityEngine.Object;
                if (t.Target is UnityEngine.Object && !o) t.active = false;
                else if (t.active && t.Started && t.Step(dt)) { t.active = false; t.Completed(); }
                else if (t.active && !t.Started) { t.Begin(); t.Started = true; }
            }
            s_Tweens.RemoveAll(t => !t.active);
        }

        class Runner : MonoBehaviour
        {
            void Update() { DOTween.Update(Time.deltaTime); }
        }
    }
}
