// Part of the Unity engine stand-in (stubs/UnityEngine): an Animator's playback speed (1 by default), kept as data;
// 100's shelf cells set it to 0 to hold the frame their scroll position picks.
namespace UnityEngine
{
    public partial class Animator
    {
        public float speed { get; set; } = 1f;
    }
}
