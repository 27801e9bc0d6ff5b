/*
 * Creates a text object with a middle-left Text reading "New Text", then applies the shared
 * default text settings.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Inspector.UI
{
    internal static class TextFactory
    {
        public static GameObject Create()
        {
            GameObject go = Factory.CreateUIRoot("Text");

            Text lbl = go.AddComponent<Text>();
            lbl.text = "New Text";
            lbl.alignment = TextAnchor.MiddleLeft;

            Factory.SetDefaultTextValues(lbl);

            return go;
        }
    }
}
