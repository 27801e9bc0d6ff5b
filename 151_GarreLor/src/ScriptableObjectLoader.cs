/*
 * Loads the first ScriptableObject found in an asset bundle, tagged as ScriptableObject.
 */
using UnityEngine;
namespace GarreLor
{
    internal class ScriptableObjectLoader : TABLoader<ScriptableObject>
    {
        public override LoaderResType GetResType()
        {
            return LoaderResType.ScriptableObject;
        }
    }
}
