using System;
using Common._3dpControl;
using Debug = UnityEngine.Debug;

namespace AgentSystemExtension
{
    // The lookups of the GUI component's input-field, progress-bar, button and switch methods: the control of that
    // type with the guid; true (and the failure logged) when there is none, so the caller skips.
    public partial class AgentComponent_GUI
    {
        private bool GetInputFieldControl(string guid, out UnityInputField.UnityInputField control)
        {
            return GetControl(guid, out control);
        }

        private bool GetProgressbar(string guid, out ProgressBarControl.ProgressBarControl control)
        {
            return GetControl(guid, out control);
        }

        private bool GetButtonControl(string guid, out ButtonControl.ButtonControl control)
        {
            return GetControl(guid, out control);
        }

        private bool GetSwitchControl(string guid, out SwitchControl.SwitchControl control)
        {
            return GetControl(guid, out control);
        }

        private bool GetControl<T>(string guid, out T control) where T : class, IControl
        {
            control = null;
            try
            {
                control = FindControl(guid) as T;
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0} ({1})", guid, e.Message);
                return true;
            }
            if (control == null)
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
            return control == null;
        }
    }
}
