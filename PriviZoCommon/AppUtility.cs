using UnityEngine;

namespace PriviZo
{
    /// <summary>Hierarchy helpers of the PriviZo UI: finding children deep down, parent checks, tags and layers.</summary>
    public static class AppUtility
    {
        /// <summary>Whether parent is child itself or one of its ancestors.</summary>
        public static bool IsParent(Transform child, Transform parent)
        {
            if (child == null || parent == null)
            {
                return false;
            }
            for (var t = child; t != null; t = t.parent)
            {
                if (t == parent)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The first descendant of root (depth first, inactive ones too) named name; null if none.</summary>
        public static Transform FindDeepChild(GameObject root, string name)
        {
            return root == null ? null : FindDeepChild(root.transform, name);
        }

        private static Transform FindDeepChild(Transform parent, string name)
        {
            for (var i = 0; i < parent.childCount; i++)
            {
                var child = parent.GetChild(i);
                if (child.name == name)
                {
                    return child;
                }
                var found = FindDeepChild(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static T FindDeepChildComp<T>(GameObject root, string name) where T : Component
        {
            var child = FindDeepChild(root, name);
            return child == null ? null : child.GetComponent<T>();
        }

        public static void SetGameObjectAllChildTag(Transform root, string tag)
        {
            root.gameObject.tag = tag;
            for (var i = 0; i < root.childCount; i++)
            {
                SetGameObjectAllChildTag(root.GetChild(i), tag);
            }
        }

        public static void SetGameObjectAllChildLayer(Transform root, int layer)
        {
            root.gameObject.layer = layer;
            for (var i = 0; i < root.childCount; i++)
            {
                SetGameObjectAllChildLayer(root.GetChild(i), layer);
            }
        }

        /// <summary>Shows or hides the component's object; nothing for a missing component.</summary>
        public static void SetActive(Component component, bool active)
        {
            if (component != null)
            {
                component.gameObject.SetActive(active);
            }
        }
    }
}
