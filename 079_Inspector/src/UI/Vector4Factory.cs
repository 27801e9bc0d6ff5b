/*
 * Builds a vertical layout with four labelled input rows, X, Y, Z and W, each at least 30 units
 * tall. It stores each row's input field on a Vector4Window component on the root so other code
 * can reach the fields; Vector4Window only holds these references.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Inspector.UI
{
    public static class Vector4Factory
    {
        public static GameObject Create()
        {
            GameObject root = Factory.CreateUIRoot("Vector4");
            root.AddComponent<VerticalLayoutGroup>();

            Vector4Window window = root.AddComponent<Vector4Window>();

            // x
            GameObject x = Factory.CreateLabelInputField("X");
            // The VerticalLayoutGroup on the root uses this minHeight when sizing the rows.
            x.AddComponent<LayoutElement>().minHeight = 30;
            Factory.SetParentAndAlign(x, root);
            // Takes the first InputField found under the row.
            window.X = x.GetComponentInChildren<InputField>();

            //y
            GameObject y = Factory.CreateLabelInputField("Y");
            y.AddComponent<LayoutElement>().minHeight = 30;
            Factory.SetParentAndAlign(y,root);
            window.Y = y.GetComponentInChildren<InputField>();

            //z
            GameObject z = Factory.CreateLabelInputField("Z");
            z.AddComponent<LayoutElement>().minHeight = 30;
            Factory.SetParentAndAlign(z,root);
            window.Z = z.GetComponentInChildren<InputField>();

            //w
            GameObject w = Factory.CreateLabelInputField("W");
            w.AddComponent<LayoutElement>().minHeight = 30;
            Factory.SetParentAndAlign(w,root);
            window.W = w.GetComponentInChildren<InputField>();


            return root;
        }
    }

    internal class Vector4Window : MonoBehaviour
    {
        public InputField X { get; set; }

        public InputField Y { get; set; }

        public InputField Z { get; set; }

        public InputField W { get; set; }
    }
}
