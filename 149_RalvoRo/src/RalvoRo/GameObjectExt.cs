/*
 * Finds GameObjects of the active scene by scanning everything Unity has loaded, and adds
 * components by type name. Component types are resolved through LabTypeHelper, and AddComponentExt
 * returns null when the name matches no type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RalvoRo
{
    public static class GameObjectExt
    {
        /// <summary>
        /// 动态添加组件通过组件名
        /// </summary>
        /// <returns>The component ext.</returns>
        /// <param name="go">Go.</param>
        /// <param name="componentName">Component name.</param>
        public static Component AddComponentExt(this GameObject go, string componentName)
        {
            Type t = LabTypeHelper.FindLabType(componentName);

            if (t != null)
            {
                return go.AddComponent(t);
            }

            return null;
        }

        public static GameObject GetObjectInScene(string objectName, bool bOnlyRoot)
        {
            // FindObjectsOfTypeAll also returns inactive objects and loaded assets such as
            // prefabs; the checks below keep only those in a scene named like the active one.
            GameObject[] allObjects = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];

            foreach (GameObject obj in allObjects)
            {
                if (bOnlyRoot && obj.transform.parent != null)
                {
                    continue;
                }

                // Flags are compared for equality, so only objects with exactly NotEditable or
                // exactly HideAndDontSave are skipped; other flag combinations pass.
                if (obj.hideFlags == HideFlags.NotEditable || obj.hideFlags == HideFlags.HideAndDontSave)
                {
                    continue;
                }

                if (obj.scene.name != SceneManager.GetActiveScene().name)
                {
                    continue;
                }

                // The first object with the name in the returned array wins; with duplicates,
                // which one that is isn't set by this code.
                if (obj.name == objectName)
                {
                    return obj;
                }
            }

            return null;
        }

        public static List<GameObject> GetAllObjectsInScene(bool bOnlyRoot)
        {
            GameObject[] allObjects = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];

            List<GameObject> temp = new List<GameObject>();

            foreach (GameObject obj in allObjects)
            {
                if (bOnlyRoot && obj.transform.parent != null)
                {
                    continue;
                }

                if (obj.hideFlags == HideFlags.NotEditable || obj.hideFlags == HideFlags.HideAndDontSave)
                {
                    continue;
                }

                if (obj.scene.name != SceneManager.GetActiveScene().name)
                {
                    continue;
                }

                temp.Add(obj);
            }

            return temp;
        }
    }
}
