/*
 * AssetObject subtype that adds nothing and inherits every behaviour unchanged.
 */
using UnityEngine;

namespace NAssetsDatabase
{
    public class NullAssetObject : AssetObject
    {
    }
}
