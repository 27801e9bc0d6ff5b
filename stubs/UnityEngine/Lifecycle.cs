// Part of the Unity engine stand-in: the script lifecycle (Awake/OnEnable/Start/OnDisable/OnDestroy) and message lookup by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Finds and calls script messages (methods by name, any access level) on components.</summary>
    internal static class Messages
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The most derived method with that name and parameter count (-1: 0 or 1 parameters, 0 preferred last).</summary>
        internal static MethodInfo Find(Type type, string name, int paramCount)
        {
            string key = paramCount == 0 ? name : name + "|" + paramCount;
            MethodInfo m;
            lock (s_Cache)
            {
                Dictionary<string, MethodInfo> byName;
                if (!s_Cache.TryGetValue(type, out byName)) s_Cache[type] = byName = new Dictionary<string, MethodInfo>();
                if (byName.TryGetValue(key, out m)) return m;
                for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                {
                    m = t.GetMethods(Flags).FirstOrDefault(mi => mi.Name == name && !mi.IsGenericMethodDefinition &&
                        (paramCount < 0 ? mi.GetParameters().Length <= 1 : mi.GetParameters().Length == paramCount));
                    if (m != null) break;
                }
                byName[key] = m;
                return m;
            }
        }

        /// <summary>Calls a message without arguments; an exception is logged as Unity does. Returns the method's result.</summary>
        internal static object Call(object target, string name)
        {
            var m = Find(target.GetType(), name, 0);
            if (m == null) return null;
            try { return m.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }

        /// <summary>SendMessage to every MonoBehaviour of an active object.</summary>
        internal static bool Send(GameObject go, string name, object value)
        {
            if (!go.activeInHierarchy) return false;
            bool any = false;
            foreach (var c in go.LiveComponents().OfType<MonoBehaviour>().ToList())
            {
                var m = Find(c.GetType(), name, -1);
                if (m == null) continue;
                any = true;
                try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                catch (ArgumentException e) { Debug.LogError("SendMessage " + name + ": " + e.Message); }
            }
            return any;
        }
    }

    /// <summary>Keeps each behaviour's lifecycle state and the list the frame loop updates.</summary>
    internal static class Lifecycle
    {
        internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        static readonly List<Behaviour> s_PendingStart = new List<Behaviour>();

        static bool InScene(GameObject go) { return !go.m_IsAsset && !go.m_Building && !go.m_Destroyed; }

        internal static void ComponentAdded(Component c)
        {
            var b = c as Behaviour;
            if (b == null || !InScene(c.m_GameObject)) return;
            Refresh(c.m_GameObject, b);
        }

        /// <summary>Brings the behaviours of go's hierarchy (or just one) in line with their active/enabled state.</summary>
        internal static void Refresh(GameObject root, Behaviour only = null)
        {
            if (!InScene(root)) return;
            var objects = only != null ? new List<GameObject> { root } : root.SelfAndDescendants(true).ToList();
            foreach (var go in objects)
            {
                if (go.m_Destroyed) continue;
                if (!go.activeInHierarchy) CoroutineRunner.StopInactive(go);
                foreach (var c in go.m_Components.ToArray())
                {
                    var b = c as Behaviour;
                    if (b == null || b.m_Destroyed || (only != null && b != only)) continue;
                    if (go.activeInHierarchy && !b.m_Awoken)
                    {
                        b.m_Awoken = true;
                        s_Behaviours.Add(b);
                        Messages.Call(b, "Awake");
                        if (b.m_Destroyed) continue;
                    }
                    bool want = b.m_Awoken && b.m_Enabled && go.activeInHierarchy && !b.m_Destroyed;
                    if (want && !b.m_OnEnableCalled)
                    {
                        b.m_OnEnableCalled = true;
                        if (!b.m_Started && !s_PendingStart.Contains(b)) s_PendingStart.Add(b);
                        Messages.Call(b, "OnEnable");
                    }
                    else if (!want && b.m_OnEnableCalled)
                    {
                        b.m_OnEnableCalled = false;
                        Messages.Call(b, "OnDisable");
                    }
                }
            }
        }

        internal static void DestroyGameObject(GameObject go)
        {
            var all = go.SelfAndDescendants(true).ToList();
            foreach (var g in all)
                foreach (var b in g.m_Components.OfType<Behaviour>().ToArray())
                    if (b.m_OnEnableCalled) { b.m_OnEnableCalled = false; Messages.Call(b, "OnDisable"); }
            foreach (var g in all)
                foreach (var b in g.m_Components.OfType<Behaviour>().ToArray())
                    if (b.m_Awoken && !b.m_Destroyed) { Messages.Call(b, "OnDestroy"); }
            foreach (var g in all)
            {
                foreach (var c in g.m_Components) MarkDestroyed(c);
                g.m_Destroyed = true;
                CoroutineRunner.StopInactive(g);
            }
            go.m_Transform.Detach();
        }

        internal static void DestroyComponent(Component c)
        {
            var b = c as Behaviour;
            if (b != null)
            {
                if (b.m_OnEnableCalled) { b.m_OnEnableCalled = false; Messages.Call(b, "OnDisable"); }
                if (b.m_Awoken) Messages.Call(b, "OnDestroy");
            }
            MarkDestroyed(c);
            if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
        }

        static void MarkDestroyed(Component c)
        {
            c.m_Destroyed = true;
            var mb = c as MonoBehaviour;
            if (mb != null) { CoroutineRunner.StopAll(mb); InvokeRunner.Cancel(mb, null); }
            var b = c as Behaviour;
            if (b != null) s_Behaviours.Remove(b);
        }

        /// <summary>Calls Start on behaviours enabled since the last frame.</summary>
        internal static void RunStarts()
        {
            while (s_PendingStart.Count > 0)
            {
                var batch = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                foreach (var b in batch)
                {
                    if (b.m_Destroyed || b.m_Started || !b.m_OnEnableCalled) continue;
                    b.m_Started = true;
                    object r = Messages.Call(b, "Start");
                    var e = r as IEnumerator;
                    var mb = b as MonoBehaviour;
                    if (e != null && mb != null && !mb.m_Destroyed) mb.StartCoroutine(e);
                }
            }
        }

        /// <summary>Calls a per-frame message (Update, LateUpdate, FixedUpdate) on every started, active and enabled behaviour.</summary>
        internal static void RunMessage(string message)
        {
            foreach (var b in s_Behaviours.ToArray())
                if (b.m_Started && b.m_OnEnableCalled && !b.m_Destroyed)
                    Messages.Call(b, message);
        }

        internal static IEnumerable<Behaviour> Live() { return s_Behaviours.Where(b => !b.m_Destroyed).ToList(); }
    }
}
