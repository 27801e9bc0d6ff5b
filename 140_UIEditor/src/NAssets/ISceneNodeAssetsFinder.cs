/*
 * Declares listing the asset strings found for a target GameObject.
 */
using GUIScene;
using UnityEngine;
using System.Collections.Generic;
namespace UIEditor.NAssets
{
    interface ISceneNodeAssetsFinder
    {
        List<string> FindAssets(GameObject target);
    }
}
