// Part of the Unity engine stand-in (stubs/UnityEngine): an Animator's current state, as the sequence tracks of 117
// drive a character's body: Play(state, layer, normalizedTime) sets a layer's state and time, Update(deltaTime) runs
// the time on while the animator is enabled, GetCurrentAnimatorStateInfo reads it (the clip is the one the controller
// plays, an override controller's replacement when it has one). An override controller keeps its replaced clips by
// name. Nothing is animated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }
        public int fullPathHash { get { return shortNameHash; } }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool IsName(string name) { return Animator.StringToHash(name) == shortNameHash; }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> m_Overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController() { }

        public AnimatorOverrideController(RuntimeAnimatorController controller)
        {
            runtimeAnimatorController = controller;
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>The clip that replaces the controller's clip of that name (null: none).</summary>
        public AnimationClip this[string name]
        {
            get { AnimationClip clip; return m_Overrides.TryGetValue(name, out clip) ? clip : null; }
            set { m_Overrides[name] = value; }
        }

        internal AnimationClip Playing { get { return m_Overrides.Values.LastOrDefault(c => c != null); } }
    }

    public partial class Animator
    {
        class LayerState
        {
            public int Hash;
            public float Time;
        }

        readonly Dictionary<int, LayerState> m_Layers = new Dictionary<int, LayerState>();

        public static int StringToHash(string name) { return (name ?? "").GetHashCode(); }

        AnimationClip CurrentClip
        {
            get
            {
                var over = runtimeAnimatorController as AnimatorOverrideController;
                return over == null ? null : over.Playing;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            LayerState state;
            m_Layers.TryGetValue(layerIndex, out state);
            var clip = CurrentClip;
            float length = clip == null ? 0f : clip.length;
            return new AnimatorStateInfo
            {
                shortNameHash = state == null ? 0 : state.Hash,
                normalizedTime = state == null ? 0f : state.Time,
                length = length
            };
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            m_Layers[layer] = new LayerState { Hash = stateNameHash, Time = normalizedTime };
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            Play(StringToHash(stateName), layer < 0 ? 0 : layer, normalizedTime);
        }

        /// <summary>Runs every layer's time on by deltaTime (over the playing clip's length).</summary>
        public void Update(float deltaTime)
        {
            var clip = CurrentClip;
            if (clip == null || clip.length <= 0 || deltaTime == 0) return;
            foreach (var state in m_Layers.Values)
                state.Time += deltaTime / clip.length;
        }
    }
}
