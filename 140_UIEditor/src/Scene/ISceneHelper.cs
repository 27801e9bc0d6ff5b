/*
 * Declares lookups in both directions between GUISceneManager scenes or scene ids and sketchpad
 * GameObjects.
 */
using UnityEngine;
using GUIScene;

namespace UIEditor.Scene
{
    public interface ISceneHelper
    {
        GameObject FindSketchpadGameObject(string sceneId);
        GameObject FindSketchpadGameObject(GUISceneManager.Scene scene);
        GUISceneManager.Scene FindScene(GameObject gameObject);
    }
}
