/*
 * Loads the first GameObject found in an asset bundle, tagged as GameObject.
 */
using UnityEngine;
namespace GarreLor
{
    internal class GameObjectABLoader : TABLoader<GameObject>
    {
        public override LoaderResType GetResType()
        {
            return LoaderResType.GameObject;
        }
    }

}
