/*
 * Builds a labelled input row: a horizontal layout with a text label on the left, at least 14
 * units wide, and an input field that takes the rest of the width.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Inspector.UI
{
    internal static class LabelInputFieldFactory
    {
        public static GameObject Create(string label)
        {
            GameObject root = Factory.CreateUIRoot(label);

            HorizontalLayoutGroup layout = root.AddComponent<HorizontalLayoutGroup>();
            // With forced expansion off, the LayoutElement settings below decide the widths
            // instead of the layout splitting extra space between both children.
            layout.childForceExpandWidth = false;

            GameObject labelGo = Factory.CreateText();
            Factory.SetParentAndAlign(labelGo, root);
            Text labelText = labelGo.GetComponentInChildren<Text>();
            labelText.alignment = TextAnchor.MiddleCenter;
            labelText.text = label;
            LayoutElement labelLayout = labelGo.AddComponent<LayoutElement>();
            labelLayout.minWidth = 14;

            GameObject inputFieldGo = Factory.CreateInputField();
            Factory.SetParentAndAlign(inputFieldGo, root);
            Text inputFieldText = inputFieldGo.GetComponentInChildren<Text>();
            inputFieldText.alignment = TextAnchor.MiddleLeft;
            LayoutElement inputFieldLayout = inputFieldGo.AddComponent<LayoutElement>();
            // Only the field has a flexible width, so all leftover row space goes to it while the
            // label keeps at least its 14-unit minimum.
            inputFieldLayout.flexibleWidth = 1;

            return root;
        }
    }
}
