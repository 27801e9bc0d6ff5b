// Part of the Unity engine stand-in: the frame loop (stand-in only entry). The player and tests drive frames through it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Runs frames: time advances by a fixed 1/60 s a frame; then Start, FixedUpdate (each fixed step with the physics
    /// trigger messages), Update, Invoke timers, coroutines, LateUpdate, the layout and graphic rebuilds, end-of-frame
    /// coroutines and the deferred Destroy calls.
    /// </summary>
    public static partial class PlayerLoopRunner
    {
        static readonly List<KeyValuePair<Object, float>> s_Destroy = new List<KeyValuePair<Object, float>>();
        static bool s_InFrame;

        /// <summary>True once Application.Quit or Quit ran: the host should exit.</summary>
        public static bool HasQuit { get; private set; }
        public static int ExitCode { get; private set; }

        /// <summary>Raised at the end of every frame (after the deferred destroys).</summary>
        public static event Action FrameEnded;

        public static void RunFrames(int n) { for (int i = 0; i < n && !HasQuit; i++) RunFrame(); }

        public static void RunFrame() { RunFrame(null); }

        /// <summary>
        /// One frame in which the EventSystem sends pointerEvents (a simulated click's) before the scripts' Update, with the
        /// input queued for the frame in Input; false (nothing run) when called during a frame.
        /// </summary>
        internal static bool RunFrame(Action pointerEvents)
        {
            if (s_InFrame) return false;
            s_InFrame = true;
            try
            {
                float dt = Time.FrameStep;
                Time.frameCount++;
                Time.unscaledDeltaTime = dt;
                Time.s_UnscaledTime += dt;
                Time.deltaTime = dt * Time.timeScale;
                Time.s_Time += Time.deltaTime;
                Input.BeginFrame();

                RunPosted();
                SceneManagement.SceneManager.RunPending();
                Lifecycle.RunStarts();
                while (Time.fixedTime + Time.fixedDeltaTime <= Time.time && Time.fixedDeltaTime > 0f)
                {
                    Time.fixedTime += Time.fixedDeltaTime;
                    Time.fixedUnscaledTime += Time.fixedDeltaTime;
                    Time.inFixedTimeStep = true;
                    Lifecycle.RunMessage("FixedUpdate");
                    if (Physics.autoSimulation) Physics.SendTriggers();
                    CoroutineRunner.RunFixed();
                    Time.inFixedTimeStep = false;
                }
                if (pointerEvents != null) pointerEvents();
                Lifecycle.RunMessage("Update");
                InvokeRunner.Run();
                CoroutineRunner.RunNormal();
                Lifecycle.RunMessage("LateUpdate");
                UI.LayoutRebuilder.RebuildAll();
                UI.CanvasUpdateRegistry.PerformGraphicUpdate();
                CoroutineRunner.RunEndOfFrame();
                RunDestroys();
                Input.EndFrame();
                var h = FrameEnded; if (h != null) h();
            }
            finally { s_InFrame = false; }
            if (s_QuitRequested) Quit(s_QuitCode);
            return true;
        }
        static bool s_QuitRequested;
        static int s_QuitCode;

        static readonly List<Action> s_Posted = new List<Action>();
        /// <summary>Queues work from another thread (finished web requests) to run on the frame loop's thread at the next frame.</summary>
        internal static void Post(Action action) { lock (s_Posted) s_Posted.Add(action); }
        static void RunPosted()
        {
            Action[] list;
            lock (s_Posted) { list = s_Posted.ToArray(); s_Posted.Clear(); }
            foreach (var a in list)
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void DestroyAtEndOfFrame(Object obj) { s_Destroy.Add(new KeyValuePair<Object, float>(obj, float.MinValue)); }
        internal static void DestroyLater(Object obj, float time) { s_Destroy.Add(new KeyValuePair<Object, float>(obj, time)); }

        static void RunDestroys()
        {
            var due = s_Destroy.Where(p => p.Value <= Time.time).ToList();
            foreach (var p in due) s_Destroy.Remove(p);
            foreach (var p in due) if (p.Key) p.Key.DestroyNow();
        }

        /// <summary>
        /// Sends OnApplicationQuit to every behaviour, raises Application.quitting, saves PlayerPrefs, unloads the scene (OnDisable,
        /// OnDestroy) and marks the loop as quit. Called during a frame (Application.Quit), it happens when the frame ends.
        /// </summary>
        public static void Quit() { Quit(0); }
        public static void Quit(int exitCode)
        {
            if (HasQuit) return;
            if (s_InFrame) { s_QuitRequested = true; s_QuitCode = exitCode; return; }
            s_QuitRequested = false;
            if (!Application.RaiseWantsToQuit()) return;
            ExitCode = exitCode;
            foreach (var b in Lifecycle.Live()) if (b.m_GameObject != null && !b.m_GameObject.m_IsAsset) Messages.Call(b, "OnApplicationQuit");
            Application.RaiseQuitting();
            PlayerPrefs.SaveIfLoaded();
            HasQuit = true;
            // the scene is unloaded: OnDisable and OnDestroy for every object
            ClearScene();
        }

        /// <summary>Destroys every object of the scene at once (OnDisable, OnDestroy), e.g. between tests.</summary>
        public static void ClearScene()
        {
            foreach (var root in GameObject.s_Roots.ToArray()) if (root) root.DestroyNow();
        }

        /// <summary>The full hierarchy path of an object ("Canvas/Panel/Button").</summary>
        public static string PathOf(GameObject go) { return go.transform.Path(); }

        /// <summary>Every live scene object, depth first.</summary>
        public static GameObject[] SceneObjects() { return GameObject.SceneObjects().ToArray(); }
    }
}
