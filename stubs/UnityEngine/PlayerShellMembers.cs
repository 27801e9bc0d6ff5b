// Part of the Unity engine stand-in (stubs/UnityEngine): what 101's model controls read of animations: a legacy
// Animation's clip and autoplay flag, and the clips of an animator controller (none: a controller here names no clips).
namespace UnityEngine
{
    public partial class Animation
    {
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
    }

    public partial class RuntimeAnimatorController
    {
        public AnimationClip[] animationClips { get { return new AnimationClip[0]; } }
    }
}
