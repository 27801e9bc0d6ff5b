// Part of the Unity engine stand-in: MonoBehaviour (coroutines, Invoke), the yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// This is a plain stored value that starts false here, unlike Unity, where it starts true
        /// and setting it false skips the layout pass of OnGUI.
        /// </summary>
        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return CoroutineRunner.Start(this, routine);
        }
        public void StopCoroutine(IEnumerator routine) { CoroutineRunner.Stop(this, routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) CoroutineRunner.Stop(routine); }
        public void StopAllCoroutines() { CoroutineRunner.StopAll(this); }

        public void Invoke(string methodName, float time) { InvokeRunner.Add(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { InvokeRunner.Add(this, methodName, time, repeatRate); }
        public void CancelInvoke() { InvokeRunner.Cancel(this, null); }
        public void CancelInvoke(string methodName) { InvokeRunner.Cancel(this, methodName); }
        public bool IsInvoking() { return InvokeRunner.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return InvokeRunner.IsInvoking(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public partial class YieldInstruction { }

    /// <summary>A running coroutine: a stack of enumerators (nested ones on top) and what it waits for.</summary>
    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float m_WaitUntil;
        internal int m_ResumeFrame;
        internal bool m_Done;
        internal Coroutine() { }
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed partial class WaitForEndOfFrame : YieldInstruction { }
    public sealed partial class WaitForFixedUpdate : YieldInstruction { }

    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public sealed partial class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }
    public sealed partial class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }
    /// <summary>Waits on the frame loop's unscaled clock (deterministic, 1/60 s a frame).</summary>
    public partial class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitUntil = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                // Unity computes this deadline from Time.realtimeSinceStartup, which is wall-clock
                // time, so a slow frame there uses up more of the wait than one frame's worth of
                // Time.unscaledTime does here.
                if (m_WaitUntil < 0f) m_WaitUntil = Time.unscaledTime + waitTime;
                bool wait = Time.unscaledTime < m_WaitUntil;
                if (!wait) m_WaitUntil = -1f;
                return wait;
            }
        }
    }

    /// <summary>An operation that completes later: isDone, progress and completed.</summary>
    public partial class AsyncOperation : YieldInstruction
    {
        volatile bool m_IsDone;
        Action<AsyncOperation> m_Completed;
        public bool isDone { get { return m_IsDone; } }
        public virtual float progress { get; internal set; }
        /// <summary>
        /// Unity uses this to order pending asynchronous operations. Here it is only stored:
        /// neither Complete nor CompleteFromWorker reads it.
        /// </summary>
        public int priority { get; set; }
        /// <summary>
        /// In Unity, setting this false holds a scene load at progress 0.9 with isDone false. Here
        /// it is only stored, and Complete and CompleteFromWorker set progress to 1 and isDone to
        /// true regardless of it.
        /// </summary>
        public bool allowSceneActivation { get; set; }
        public event Action<AsyncOperation> completed
        {
            add { lock (this) { if (!m_IsDone) { m_Completed += value; return; } } value(this); }
            remove { lock (this) m_Completed -= value; }
        }
        public AsyncOperation() { allowSceneActivation = true; }
        /// <summary>Marks the operation done and raises completed (stand-in side).</summary>
        /// <summary>From a worker thread: isDone at once, the completed event on the frame loop's thread.</summary>
        internal void CompleteFromWorker()
        {
            progress = 1f;
            m_IsDone = true;
            PlayerLoopRunner.Post(() =>
            {
                Action<AsyncOperation> c;
                lock (this) { c = m_Completed; m_Completed = null; }
                if (c != null) c(this);
            });
        }
        internal void Complete()
        {
            if (m_IsDone) return;
            progress = 1f;
            m_IsDone = true;
            var c = m_Completed; m_Completed = null;
            if (c != null) c(this);
        }
    }

    internal static class CoroutineRunner
    {
        enum Phase { Normal, Fixed, EndOfFrame }
        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_Owner = owner, m_Routine = routine };
            co.m_Stack.Push(routine);
            s_Running.Add(co);
            Step(co);
            return co;
        }
        internal static void Stop(Coroutine co) { co.m_Done = true; co.m_Stack.Clear(); s_Running.Remove(co); }
        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in s_Running.ToArray()) if (co.m_Owner == (object)owner && co.m_Routine == routine) Stop(co);
        }
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in s_Running.ToArray()) if (co.m_Owner == (object)owner) Stop(co);
        }

        static void Step(Coroutine co)
        {
            co.m_Wait = null;
            while (co.m_Stack.Count > 0 && !co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(co); return; }
                if (co.m_Done) return;
                if (!moved) { co.m_Stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator) { co.m_Stack.Push((IEnumerator)y); continue; }
                if (y is Coroutine && !((Coroutine)y).m_Done) { co.m_Wait = y; return; }
                if (y is Coroutine) continue;
                if (y is WaitForSeconds) { co.m_Wait = y; co.m_WaitUntil = Time.time + ((WaitForSeconds)y).m_Seconds; return; }
                if (y is AsyncOperation && ((AsyncOperation)y).isDone) { co.m_Wait = null; co.m_ResumeFrame = Time.frameCount + 1; return; }
                co.m_Wait = y;
                co.m_ResumeFrame = Time.frameCount + 1;
                return;
            }
            co.m_Done = true;
            s_Running.Remove(co);
        }

        static bool Ready(Coroutine co, Phase phase)
        {
            object w = co.m_Wait;
            if (w is WaitForFixedUpdate) return phase == Phase.Fixed;
            if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (phase != Phase.Normal) return false;
            if (w is WaitForSeconds) return Time.time >= co.m_WaitUntil;
            if (w is Coroutine) return ((Coroutine)w).m_Done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            return Time.frameCount >= co.m_ResumeFrame;
        }

        static void Run(Phase phase)
        {
            foreach (var co in s_Running.ToArray())
            {
                if (co.m_Done) { s_Running.Remove(co); continue; }
                var owner = co.m_Owner;
                if (owner == null || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy) { Stop(co); continue; }
                if (Ready(co, phase)) Step(co);
            }
        }
        internal static void RunNormal() { Run(Phase.Normal); }
        internal static void RunFixed() { Run(Phase.Fixed); }
        internal static void RunEndOfFrame() { Run(Phase.EndOfFrame); }
        /// <summary>Stops the coroutines of behaviours whose object is no longer active or alive.</summary>
        internal static void StopInactive(GameObject go)
        {
            foreach (var co in s_Running.ToArray())
                if (co.m_Owner != null && co.m_Owner.m_GameObject == go) Stop(co);
        }
    }

    internal static class InvokeRunner
    {
        class Entry { public MonoBehaviour Owner; public string Method; public float Due; public float Repeat; public bool Cancelled; }
        static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float delay, float repeat)
        {
            if (Messages.Find(owner.GetType(), method, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            s_Entries.Add(new Entry { Owner = owner, Method = method, Due = Time.time + Math.Max(0f, delay), Repeat = repeat });
        }
        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (var e in s_Entries.ToArray())
                if (e.Owner == (object)owner && (method == null || e.Method == method)) { e.Cancelled = true; s_Entries.Remove(e); }
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (var e in s_Entries) if (e.Owner == (object)owner && (method == null || e.Method == method)) return true;
            return false;
        }
        internal static void Run()
        {
            foreach (var e in s_Entries.ToArray())
            {
                if (e.Cancelled) continue;
                if (e.Owner.m_Destroyed) { s_Entries.Remove(e); continue; }
                if (!e.Owner.m_GameObject.activeInHierarchy || Time.time < e.Due) continue;
                if (e.Repeat > 0f) e.Due += e.Repeat; else s_Entries.Remove(e);
                Messages.Call(e.Owner, e.Method);
            }
        }
    }
}
