using UnityEngine;
using UnityEngine.UI;

namespace Common.Utilitys
{
    /// <summary>
    /// An editor row for a control's action: its input field shows the trigger's Method and sets it when an edit ends.
    /// </summary>
    public class ActionTriggerInspector : MonoBehaviour
    {
        public void Init(IActionTrigger trigger)
        {
            var field = GetComponentInChildren<InputField>();
            field.text = trigger.Method ?? string.Empty;
            field.onEndEdit.AddListener(text => trigger.Method = text);
        }
    }
}
