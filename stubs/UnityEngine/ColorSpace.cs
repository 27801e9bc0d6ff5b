// Part of the Unity engine stand-in: the colour space a texture or the project renders in (kept, nothing drawn).
namespace UnityEngine
{
    public enum ColorSpace { Uninitialized = -1, Gamma = 0, Linear = 1 }
}
