/*
 * Loader contract: load a path, then signal completion through a callback and report the bundle
 * type.
 */
using UnityEngine;

namespace ABFactory
{
    internal interface IResLoader
    {
        void LoadResource(string path, DelegateLoadFinished dgLoadFinished);
        AssetBundleType GetResType();
    }
}
