/*
 * Builds a radio through the base Create with the name Radio, sets its Label child's text to Radio
 * and adds the Radio component.
 */
using MeldeLor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class RadioCreator : CustomToggleCreator
    {
        public override GameObject Create()
        {
            var go = Create("Radio");
            var text = go.transform.Find("Label").GetComponent<Text>();
            text.text = "Radio";
            go.AddComponent<Radio>();
            return go;
        }
    }
}
