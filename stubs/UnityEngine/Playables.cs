// Part of the Unity engine stand-in (stubs/UnityEngine): the playable graph API that 006's animation
// controller builds (PlayableGraph.Create, clip and mixer playables, an animation output). Nothing is
// animated: a clip playable keeps its time, which runs on with unscaled time while its graph plays;
// a mixer keeps its inputs and their weights. The audio playables are types only.
using System.Collections.Generic;
using UnityEngine.Animations;

namespace UnityEngine.Playables
{
    public enum DirectorUpdateMode { DSPClock = 0, GameTime = 1, UnscaledGameTime = 2, Manual = 3 }

    public interface IPlayable
    {
        PlayableHandle GetHandle();
    }

    /// <summary>The node behind a playable: its graph, time and inputs (a class, so copies share it).</summary>
    public class PlayableHandle
    {
        internal PlayableGraph.State graph;
        internal double time;
        internal double stamp;
        internal AnimationClip clip;
        internal readonly List<PlayableHandle> inputs = new List<PlayableHandle>();
        internal readonly List<float> weights = new List<float>();

        internal PlayableHandle(PlayableGraph.State graph)
        {
            this.graph = graph;
            stamp = Time.unscaledTimeAsDouble;
            graph.handles.Add(this);
        }

        /// <summary>Brings the time up to now while the graph plays.</summary>
        internal double Time_
        {
            get
            {
                var now = Time.unscaledTimeAsDouble;
                // A clip's time runs on with unscaled time whatever the update mode. Unity instead
                // follows scaled time in GameTime mode and advances only on Evaluate in Manual
                // mode.
                if (graph.valid && graph.playing) time += now - stamp;
                stamp = now;
                return time;
            }
            set
            {
                time = value;
                stamp = Time.unscaledTimeAsDouble;
            }
        }

        internal void SetInputCount(int count)
        {
            while (inputs.Count < count) { inputs.Add(null); weights.Add(0f); }
            if (inputs.Count > count) { inputs.RemoveRange(count, inputs.Count - count); weights.RemoveRange(count, weights.Count - count); }
        }
    }

    public partial struct PlayableGraph
    {
        internal partial class State
        {
            public DirectorUpdateMode updateMode = DirectorUpdateMode.GameTime;
            public readonly List<PlayableHandle> handles = new List<PlayableHandle>();
        }

        /// <summary>A new graph, stopped until Play.</summary>
        public static PlayableGraph Create()
        {
            return new PlayableGraph { m_State = new State { playing = false } };
        }

        /// <summary>
        /// The name is ignored here. Unity keeps it to label the graph for debugging.
        /// </summary>
        public static PlayableGraph Create(string name) { return Create(); }

        public void SetTimeUpdateMode(DirectorUpdateMode value) { if (m_State != null) m_State.updateMode = value; }
        public DirectorUpdateMode GetTimeUpdateMode() { return m_State != null ? m_State.updateMode : DirectorUpdateMode.GameTime; }

        public void Play()
        {
            if (m_State == null || !m_State.valid || m_State.playing) return;
            foreach (var h in m_State.handles) h.stamp = Time.unscaledTimeAsDouble;
            m_State.playing = true;
        }

        /// <summary>Brings every playable's time up to now (nothing is sampled).</summary>
        public void Evaluate()
        {
            if (m_State == null) return;
            // Nothing is sampled and nothing is written to an Animator. In Unity, Evaluate samples
            // the graph and applies the result to its outputs.
            foreach (var h in m_State.handles) { var t = h.Time_; }
        }

        /// <summary>Connects source as input port destinationInputPort of destination.</summary>
        public bool Connect<U, V>(U source, int sourceOutputPort, V destination, int destinationInputPort)
            where U : struct, IPlayable where V : struct, IPlayable
        {
            var d = destination.GetHandle();
            if (d == null) return false;
            if (d.inputs.Count <= destinationInputPort) d.SetInputCount(destinationInputPort + 1);
            // sourceOutputPort is ignored, and the source is always wired as a whole. Unity
            // connects the given output port of the source.
            d.inputs[destinationInputPort] = source.GetHandle();
            return true;
        }

        public void Disconnect<U>(U input, int inputPort) where U : struct, IPlayable
        {
            var h = input.GetHandle();
            if (h != null && inputPort < h.inputs.Count) h.inputs[inputPort] = null;
        }

        internal State GraphState { get { return m_State; } }
    }

    /// <summary>The members of a playable node common to every kind.</summary>
    public static class PlayableExtensions
    {
        public static double GetTime<U>(this U playable) where U : struct, IPlayable { var h = playable.GetHandle(); return h == null ? 0 : h.Time_; }
        public static void SetTime<U>(this U playable, double value) where U : struct, IPlayable { var h = playable.GetHandle(); if (h != null) h.Time_ = value; }
        public static int GetInputCount<U>(this U playable) where U : struct, IPlayable { var h = playable.GetHandle(); return h == null ? 0 : h.inputs.Count; }
        public static void SetInputCount<U>(this U playable, int value) where U : struct, IPlayable { var h = playable.GetHandle(); if (h != null) h.SetInputCount(value); }
        public static float GetInputWeight<U>(this U playable, int inputIndex) where U : struct, IPlayable { var h = playable.GetHandle(); return h == null || inputIndex >= h.weights.Count ? 0f : h.weights[inputIndex]; }
        public static void SetInputWeight<U>(this U playable, int inputIndex, float weight) where U : struct, IPlayable
        {
            var h = playable.GetHandle();
            if (h == null) return;
            if (h.weights.Count <= inputIndex) h.SetInputCount(inputIndex + 1);
            h.weights[inputIndex] = weight;
        }
    }
}

namespace UnityEngine.Animations
{
    using UnityEngine.Playables;

    public struct AnimationClipPlayable : IPlayable
    {
        PlayableHandle m_Handle;
        public PlayableHandle GetHandle() { return m_Handle; }

        public static AnimationClipPlayable Create(PlayableGraph graph, AnimationClip clip)
        {
            return new AnimationClipPlayable { m_Handle = new PlayableHandle(graph.GraphState) { clip = clip } };
        }

        public AnimationClip GetAnimationClip() { return m_Handle?.clip; }

        public bool Equals(AnimationClipPlayable other) { return m_Handle == other.m_Handle; }
    }

    public struct AnimationMixerPlayable : IPlayable
    {
        PlayableHandle m_Handle;
        public PlayableHandle GetHandle() { return m_Handle; }

        public static AnimationMixerPlayable Create(PlayableGraph graph, int inputCount = 0, bool normalizeWeights = false)
        {
            // normalizeWeights is ignored, so the stored weights are never rescaled. Unity
            // normalizes a mixer's input weights when this is true.
            var m = new AnimationMixerPlayable { m_Handle = new PlayableHandle(graph.GraphState) };
            m.m_Handle.SetInputCount(inputCount);
            return m;
        }
    }

    /// <summary>The graph's output to an Animator: keeps its source playable.</summary>
    public struct AnimationPlayableOutput
    {
        public Animator target { get; private set; }
        public string name { get; private set; }
        PlayableHandle m_Source;

        public static AnimationPlayableOutput Create(PlayableGraph graph, string name, Animator target)
        {
            // The output is not added to the graph, and nothing is ever applied to target. In
            // Unity, Create registers the output with the graph, and its source then drives the
            // Animator.
            return new AnimationPlayableOutput { name = name, target = target };
        }

        public void SetSourcePlayable<U>(U value) where U : struct, IPlayable { m_Source = value.GetHandle(); }
    }
}

namespace UnityEngine.Audio
{
    using UnityEngine.Playables;

    public struct AudioClipPlayable : IPlayable
    {
        PlayableHandle m_Handle;
        public PlayableHandle GetHandle() { return m_Handle; }
    }

    public struct AudioMixerPlayable : IPlayable
    {
        PlayableHandle m_Handle;
        public PlayableHandle GetHandle() { return m_Handle; }
    }
}
