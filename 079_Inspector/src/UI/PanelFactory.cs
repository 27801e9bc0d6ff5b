/*
 * Creates a bare panel: a root object with a sliced Image that has no sprite and uses the shared
 * panel colour.
 */
using Inspector.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Inspector.UI
{
    internal static class PanelFactory
    {
        public static GameObject Create()
        {
            GameObject root = Factory.CreateUIRoot("Panel");

            Image image = root.AddComponent<Image>();
            image.sprite = null;
            image.type = Image.Type.Sliced;
            image.color = Factory.s_PanelColor;

            return root;
        }
    }
}
