/*
 * Declares Checkbox as an empty subclass of CustomToggle that requires a Toggle, and a creator
 * that builds the base toggle object named "Checkbox", sets its Label text and attaches Checkbox.
 */
using MeldeLor.UI.Skin;
using MeldeLor.UI.Skin.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    [RequireComponent(typeof(Toggle))]
    public class Checkbox : CustomToggle
    {

    }
    public class CheckboxCreator : CustomToggleCreator
    {
        public override GameObject Create()
        {
            var checkbox = Create("Checkbox");
            checkbox.transform.Find("Label").GetComponent<Text>().text = "Checkbox";
            checkbox.AddComponent<Checkbox>();
            return checkbox;
        }
    }
}
