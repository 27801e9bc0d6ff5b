/*
 * Loads the first AnimationClip in an asset bundle, tagged as Animation.
 */
using UnityEngine;
namespace GarreLor
{
    internal class AnimationABLoader : TABLoader<AnimationClip>
    {
        public override LoaderResType GetResType()
        {
            return LoaderResType.Animation;
        }
    }
}
