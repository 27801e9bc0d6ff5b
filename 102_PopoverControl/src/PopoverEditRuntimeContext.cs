/*
 * Edit-mode behaviour for a PopoverControl: Run shows the control and, for modal popovers, clears
 * every click listener on its OK button, so pressing it does nothing while editing.
 */
using UnityEngine;
using Autofac;
using Common;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MeldeLor.UI;

namespace PopoverControl
{
    [Register(typeof(IEditRuntimeContext), "PopoverControl")]
    public class PopoverEditRuntimeContext : IEditRuntimeContext
    {
      
        public GameObject gameObject { get; set; }
        public object Target { get; set; }

        public void Exit()
        {           
        }

        public void Run()
        {

            var control = Target as PopoverControl;
            if (control != null)
            {
                control.gameObject.SetActive(true);

                if (control.PopoverStyle == PopoverStyle.Modal)
                {
                    // The path assumes the layout PopoverTip/Container/OkButton; Find returns null
                    // if that child is absent.
                    var okButton = control.transform.Find("PopoverTip/Container/OkButton");
                    var okButtonBtn = okButton.GetComponent<Button>();
                    okButtonBtn.onClick.RemoveAllListeners();
                }
   

            }
        }
    }
}
