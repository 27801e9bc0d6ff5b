using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// A 44x22 switch: a uGUI toggle whose "Background" (the off track) and "Background/Checkmark" (the on track,
    /// shown while on) fill the whole object; its "Label" is kept for the toggle's text colour but hidden.
    /// </summary>
    public class SwitchCreator : ControlCreator
    {
        public override GameObject Create()
        {
            var go = new UguiToggleCreator().Create();
            go.name = "Switch";
            ((RectTransform)go.transform).sizeDelta = new Vector2(44, 22);
            var toggle = go.GetComponent<Toggle>();
            toggle.isOn = false;
            UICreator.Stretch((RectTransform)toggle.targetGraphic.transform);
            UICreator.Stretch((RectTransform)toggle.graphic.transform);
            go.transform.Find("Label").gameObject.SetActive(false);
            return go;
        }
    }
}
