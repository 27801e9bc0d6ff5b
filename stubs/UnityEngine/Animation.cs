// Part of the Unity engine stand-in (stubs/UnityEngine): animation data. Nothing is animated: a clip keeps its name and
// length, an Animator its controller, a playable graph whether it plays. Clips and controllers are small text assets that
// Resources and asset bundles load: NAME.anim holding "length: SECONDS", NAME.controller (any text).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public partial class AnimationClip : Object
    {
        /// <summary>Length in seconds.</summary>
        public float length { get; internal set; }

        /// <summary>Poses the object at time in the clip; the stand-in keeps no curves, so nothing moves.</summary>
        public void SampleAnimation(GameObject go, float time)
        {
        }

        internal static Object FromResourceFile(string file)
        {
            return AnimationAssets.Load(file, File.ReadAllBytes(file), typeof(AnimationClip));
        }
    }

    public partial class RuntimeAnimatorController : Object
    {
        internal static Object FromResourceFile(string file)
        {
            return AnimationAssets.Load(file, File.ReadAllBytes(file), typeof(RuntimeAnimatorController));
        }
    }

    public partial class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
    }

    internal static class AnimationAssets
    {
        /// <summary>The asset type of a file by its extension (.anim, .controller), or null.</summary>
        internal static Type TypeOf(string file)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            return ext == ".anim" ? typeof(AnimationClip) : ext == ".controller" ? typeof(RuntimeAnimatorController) : null;
        }

        /// <summary>The asset in the file's bytes if it is of the type asked for, else null.</summary>
        internal static Object Load(string file, byte[] data, Type type)
        {
            Type assetType = TypeOf(file);
            if (assetType == null || !type.IsAssignableFrom(assetType)) return null;
            Object asset;
            if (assetType == typeof(AnimationClip))
            {
                var clip = new AnimationClip();
                foreach (string line in Encoding.UTF8.GetString(data).Split('\n'))
                {
                    string[] pair = line.Split(new[] { ':' }, 2);
                    if (pair.Length == 2 && pair[0].Trim() == "length")
                        clip.length = float.Parse(pair[1].Trim(), CultureInfo.InvariantCulture);
                }
                asset = clip;
            }
            else asset = new RuntimeAnimatorController();
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }

        /// <summary>A bundle's entry, loaded once.</summary>
        internal static Object FromBundle(string key, byte[] data, Type type, Dictionary<string, Object> loaded)
        {
            Object o;
            if (loaded.TryGetValue(key, out o) && o) return type.IsInstanceOfType(o) ? o : null;
            o = Load(key, data, type);
            if (o != null) loaded[key] = o;
            return o;
        }
    }
}

namespace UnityEngine.Playables
{
    /// <summary>A graph playing a clip on an Animator; copies share their graph, as Unity's handles do.</summary>
    public partial struct PlayableGraph
    {
        internal partial class State
        {
            public bool valid = true, playing = true;
            public Animator animator;
            public AnimationClip clip;
        }

        internal State m_State;

        public bool IsValid() { return m_State != null && m_State.valid; }
        public bool IsPlaying() { return IsValid() && m_State.playing; }
        public void Stop() { if (m_State != null) m_State.playing = false; }
        public void Destroy() { if (m_State != null) m_State.valid = m_State.playing = false; }
    }

    public static partial class AnimationPlayableUtilities
    {
        /// <summary>Plays the clip on the animator through a new graph.</summary>
        public static void PlayClip(Animator animator, AnimationClip clip, out PlayableGraph graph)
        {
            graph = new PlayableGraph { m_State = new PlayableGraph.State { animator = animator, clip = clip } };
        }
    }
}
