/*
 * Loads every AnimationClip in an asset bundle as one array, tagged AnimationArray.
 */
using UnityEngine;
namespace GarreLor
{
    internal class AnimationArrayABLoader : TABArrayLoader<AnimationClip>
    {
        public override LoaderResType GetResType()
        {
            return LoaderResType.AnimationArray;
        }
    }
}
