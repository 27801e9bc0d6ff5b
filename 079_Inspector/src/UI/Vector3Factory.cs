/*
 * Builds a three-value editor: a vertical stack of X, Y and Z label-and-input rows, each at least
 * 30 units tall, with their input fields stored on a Vector3Window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Inspector.UI
{
    public static class Vector3Factory
    {
        public static GameObject Create()
        {
            GameObject root = Factory.CreateUIRoot("Vector3");
            root.AddComponent<VerticalLayoutGroup>();

            Vector3Window vector3Window = root.AddComponent<Vector3Window>();

            GameObject x = Factory.CreateLabelInputField("X");
            x.AddComponent<LayoutElement>().minHeight = 30;
            Factory.SetParentAndAlign(x, root);
            // GetComponentInChildren finds the input field nested inside the row built by
            // CreateLabelInputField.
            vector3Window.X = x.GetComponentInChildren<InputField>();

            GameObject y = Factory.CreateLabelInputField("Y");
            y.AddComponent<LayoutElement>().minHeight = 30;
            Factory.SetParentAndAlign(y, root);
            vector3Window.Y = y.GetComponentInChildren<InputField>();

            GameObject z = Factory.CreateLabelInputField("Z");
            z.AddComponent<LayoutElement>().minHeight = 30;
            Factory.SetParentAndAlign(z, root);
            vector3Window.Z = z.GetComponentInChildren<InputField>();

            return root;
        }
    }

    /// <summary>
    /// Holds only the three input-field references that Vector3Factory fills in.
    /// </summary>
    internal class Vector3Window : MonoBehaviour
    {
        public InputField X { get; set; }
        public InputField Y { get; set; }
        public InputField Z { get; set; }
    }
}
