/*
 * Looks up a dialog's objects by name at any depth below a root transform, returning null when no
 * object, or no component of the requested type, is found.
 */
using UnityEngine;

namespace NDPluginsKit.UISystem
{
    /// <summary>Finds the objects of a dialog by name anywhere under its root.</summary>
    public class FrameworkUIBind
    {
        private readonly Transform _root;

        public FrameworkUIBind(Transform root)
        {
            _root = root;
        }

        public GameObject GetGameObject(string name)
        {
            Transform found = Find(_root, name);
            return found != null ? found.gameObject : null;
        }

        public T GetComponent<T>(string name) where T : Component
        {
            GameObject go = GetGameObject(name);
            return go != null ? go.GetComponent<T>() : null;
        }

        /// <summary>
        /// Depth-first in child order: each child is compared before its own descendants are
        /// searched, so when names repeat the first match in that order wins; the root itself is
        /// never compared.
        /// </summary>
        private static Transform Find(Transform parent, string name)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                if (child.name == name)
                {
                    return child;
                }
                Transform found = Find(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
