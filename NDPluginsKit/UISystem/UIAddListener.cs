/*
 * Attaches click or value-changed handlers to a Button or Toggle found by a path relative to a
 * root; when the path or the component is missing it logs a warning and adds nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace NDPluginsKit.UISystem
{
    /// <summary>Wires a handler to the Button or Toggle at a path below a root.</summary>
    public static class UIAddListener
    {
        public static void AddButtonListener(Transform root, string path, UnityAction action)
        {
            Button button = Get<Button>(root, path);
            if (button != null)
            {
                button.onClick.AddListener(action);
            }
        }

        public static void AddToggleListener(Transform root, string path, UnityAction<bool> action)
        {
            Toggle toggle = Get<Toggle>(root, path);
            if (toggle != null)
            {
                toggle.onValueChanged.AddListener(action);
            }
        }

        private static T Get<T>(Transform root, string path) where T : Component
        {
            // Transform.Find follows a slash-separated path of direct children, unlike a search by
            // name at any depth.
            Transform target = root.Find(path);
            T component = target != null ? target.GetComponent<T>() : null;
            if (component == null)
            {
                Debug.LogWarning(string.Format("UIAddListener: no {0} at {1}/{2}", typeof(T).Name, root.name, path));
            }
            return component;
        }
    }
}
