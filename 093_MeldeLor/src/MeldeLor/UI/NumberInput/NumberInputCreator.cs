using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI.NumberInput
{
    /// <summary>
    /// Builds a 160x30 number box: a "Minus" ("-") and a "Plus" ("+") uGUI button around an "Input" field, then
    /// the NumberInput that lays them out and ties them together.
    /// </summary>
    public class NumberInputCreator : ControlCreator
    {
        public override GameObject Create()
        {
            var root = UICreator.CreateUIElementRoot("NumberInput", UIConfig.ThickElementSize);
            CreateButton(root, "Minus", "-");
            var input = new UguiInputFieldCreator().Create();
            input.name = "Input";
            Utility.SetParentAndAlign(input, root);
            CreateButton(root, "Plus", "+");
            root.AddComponent<NumberInput>();
            return root;
        }

        private static void CreateButton(GameObject root, string name, string text)
        {
            var button = new UguiButtonCreator().Create();
            button.name = name;
            Utility.SetParentAndAlign(button, root);
            button.GetComponentInChildren<Text>().text = text;
        }
    }
}
