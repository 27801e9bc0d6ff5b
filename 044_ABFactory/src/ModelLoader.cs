/*
 * Loads the first GameObject from an AssetBundle and reports its loader type as Modle.
 */
using UnityEngine;

namespace ABFactory
{
    class ModelLoader : TABLoader<GameObject>
    {
        public override AssetBundleType GetResType()
        {
            return AssetBundleType.Modle;
        }
    }
}
