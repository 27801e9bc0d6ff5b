/*
 * Builds a two-value editor: a vertical stack of X and Y label-and-input rows, each at least 30
 * units tall, with their input fields stored on a Vector2Window. A third, fully transparent Z row
 * is added below them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Inspector.UI
{
    public static class Vector2Factory
    {
        public static GameObject Create()
        {
            GameObject root = Factory.CreateUIRoot("Vector2");
            root.AddComponent<VerticalLayoutGroup>();

            Vector2Window vector2Window = root.AddComponent<Vector2Window>();

            GameObject x = Factory.CreateLabelInputField("X");
            x.AddComponent<LayoutElement>().minHeight = 30;
            Factory.SetParentAndAlign(x, root);
            vector2Window.X = x.GetComponentInChildren<InputField>();

            GameObject y = Factory.CreateLabelInputField("Y");
            y.AddComponent<LayoutElement>().minHeight = 30;
            Factory.SetParentAndAlign(y, root);
            vector2Window.Y = y.GetComponentInChildren<InputField>();

            var z = Factory.CreateLabelInputField("Z");
            Factory.SetParentAndAlign(z, root);
            // Every Graphic in the Z row is given alpha 0, so the row is invisible but still takes
            // a slot in the vertical layout. Unlike X and Y, it gets no minimum height.
            var graphics = z.GetComponentsInChildren<Graphic>();
            for (int i = 0; i < graphics.Length; i++)
            {
                var grahpic = graphics[i];
                grahpic.color = new Color(0, 0, 0, 0);
            }

            return root;
        }
    }
}
