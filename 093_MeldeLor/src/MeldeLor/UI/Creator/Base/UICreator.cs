using UnityEngine;

namespace MeldeLor.UI
{
    /// <summary>
    /// Default sizes and colours of the controls the creators build.
    /// </summary>
    public static class UIConfig
    {
        public static readonly Vector2 ThickElementSize = new Vector2(160f, 30f);
        public static readonly Vector2 ThinElementSize = new Vector2(160f, 20f);
        public static readonly Vector2 ImageElementSize = new Vector2(100f, 100f);
        public static readonly Color DefaultSelectableColor = new Color(1f, 1f, 1f, 1f);
    }

    /// <summary>
    /// Makes the bare UI objects the creators start from.
    /// </summary>
    public static class UICreator
    {
        /// <summary>
        /// A parentless object with a RectTransform of the given size.
        /// </summary>
        public static GameObject CreateUIElementRoot(string name, Vector2 size)
        {
            var root = new GameObject(name);
            var rectTransform = root.AddComponent<RectTransform>();
            rectTransform.sizeDelta = size;
            return root;
        }

        /// <summary>
        /// An object with a RectTransform under parent, on the parent's layer.
        /// </summary>
        public static GameObject CreateUIObject(string name, GameObject parent)
        {
            var go = new GameObject(name);
            go.AddComponent<RectTransform>();
            Utility.SetParentAndAlign(go, parent);
            return go;
        }

        internal static void Stretch(RectTransform rect)
        {
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
            rect.anchoredPosition = Vector2.zero;
        }
    }
}
