// Part of the Unity engine stand-in (stubs/UnityEngine): AudioListener, whose global volume is kept (nothing is heard).
namespace UnityEngine
{
    public sealed partial class AudioListener : Behaviour
    {
        static float s_Volume = 1f;

        public static float volume { get { return s_Volume; } set { s_Volume = value; } }
    }
}
