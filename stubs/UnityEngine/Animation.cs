// Part of the Unity engine stand-in (stubs/UnityEngine): animation data. Nothing is animated; a clip keeps its length.
namespace UnityEngine
{
    public partial class AnimationClip : Object
    {
        /// <summary>Length in seconds.</summary>
        public float length { get; internal set; }
    }
}
