// Part of the Unity engine stand-in (stubs/UnityEngine): AnimationClip, as an asset type 151_GarreLor's bundle loaders
// ask for. Nothing is animated; a clip is a named asset.
namespace UnityEngine
{
    public partial class AnimationClip : Object
    {
    }
}
