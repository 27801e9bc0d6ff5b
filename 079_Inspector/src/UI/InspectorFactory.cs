/*
 * Builds the inspector window from two parts: a narrow grey resize strip along the root's left
 * edge, and a scroll view that fills the rest and holds the inspector's entries in its content
 * object. The strip's Resizeble is pointed at the root's own RectTransform. UIInspectorContent and
 * UIInspector are attached only after the whole hierarchy exists.
 */
using Inspector.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Inspector.UI
{
    internal static class InspectorFactory
    {
        public static GameObject Create()
        {
            GameObject root = Factory.CreateUIRoot("Inspector");

            GameObject resizeGo = Factory.CreateImage();
            resizeGo.name = "Resize";
            Factory.SetParentAndAlign(resizeGo, root);

            Image resize = resizeGo.GetComponent<Image>();
            // With the pivot at the left-middle and anchors running along the left edge from
            // bottom to top, sizeDelta (8, 0) gives a strip 8 units wide and full height.
            resize.rectTransform.pivot = new Vector2(0, .5f);
            resize.rectTransform.anchorMin = Vector2.zero;
            resize.rectTransform.anchorMax = Vector2.up;
            resize.rectTransform.sizeDelta = new Vector2(8, 0);
            resize.color = new Color(.45f, .45f, .45f);
            var resizeble = resizeGo.AddComponent<Resizeble>();
            // The strip resizes the root rather than itself, so dragging it acts on the whole
            // window; the limits below allow 350 to 9999 in x.
            resizeble.Resize = root.GetComponent<RectTransform>();
            resizeble.CornerType = Corner.Left;
            resizeble.MinSize = new Vector2(350, 0);
            resizeble.MaxSize = new Vector2(9999, 0);

            GameObject drawer = Factory.CreateScrollView();
            Factory.SetParentAndAlign(drawer, root);
            Image drawerImage = drawer.GetComponent<Image>();
            drawerImage.rectTransform.anchorMin = Vector2.zero;
            drawerImage.rectTransform.anchorMax = Vector2.one;
            // The drawer stretches over the root but is inset 8 units on the left, so it starts
            // exactly where the 8-wide resize strip ends.
            drawerImage.rectTransform.offsetMin = new Vector2(8, 0);
            drawerImage.rectTransform.offsetMax = Vector2.zero;
            drawerImage.sprite = null;
            drawerImage.color = new Color(drawerImage.color.r, drawerImage.color.g, drawerImage.color.b, 1);
            ScrollRect drawerScrollRect = drawer.GetComponent<ScrollRect>();
            drawerScrollRect.movementType = ScrollRect.MovementType.Clamped;
            drawerScrollRect.scrollSensitivity = 10;
            // This relies on the child names "Viewport" and "Viewport/Content". If the scroll view
            // names them differently, Find returns null and the gameObject access throws.
            Image viewImage = drawer.transform.Find("Viewport").gameObject.GetComponent<Image>();
            viewImage.sprite = null;
            GameObject content = drawer.transform.Find("Viewport/Content").gameObject;
            content.AddComponent<UIInspectorContent>();
            
            root.AddComponent<UIInspector>();

            return root;
        }
    }
}
