/*
 * Static helpers for scenes. Scenes is a shared registry that SingleUnitySceneLoader creates
 * lazily and fills, so it is null until the first such scene load finishes. GetSceneRootObj finds
 * a scene's "SceneRoot" object. SetSceneActive makes a valid scene the active one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GarreLor
{
    public class SceneMgr
    {
        public static List<UnityEngine.SceneManagement.Scene> Scenes;

        /// <summary>
        /// Returns the first root object named "SceneRoot", or null when the scene has none.
        /// </summary>
        public static GameObject GetSceneRootObj(UnityEngine.SceneManagement.Scene scene)
        {
            GameObject obj = null;

            for (int j = 0; j < scene.rootCount; j++)
            {
                GameObject go = scene.GetRootGameObjects()[j];
                if (go.name == "SceneRoot")
                {
                    obj = go;
                    break;
                }

            }
            return obj;
        }

        /// <summary>
        /// An invalid scene is logged and reported as false, and the active scene stays unchanged.
        /// </summary>
        public static bool SetSceneActive(UnityEngine.SceneManagement.Scene scene)
        {
            if (!scene.IsValid())
            {
                Debug.LogError("scene not IsValid !");
                return false;
            }
            UnityEngine.SceneManagement.SceneManager.SetActiveScene(scene);
            return true;
        }
    }
}
