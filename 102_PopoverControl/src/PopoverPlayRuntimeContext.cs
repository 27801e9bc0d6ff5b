/*
 * Play-mode behaviour for a PopoverControl: for modal popovers, Run replaces the OK button's click
 * listeners with one that hides the whole control. Non-modal popovers and other targets are left
 * unchanged, and Exit does nothing.
 */
using UnityEngine;
using Autofac;
using Common;
using UnityEngine.UI;
using MeldeLor.UI;

namespace PopoverControl
{
    [Register(typeof(IPlayRuntimeContext), "PopoverControl")]
    public class PopoverPlayRuntimeContext : IPlayRuntimeContext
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
                if (control.PopoverStyle == PopoverStyle.Modal)
                {
                    var okButton = control.transform.Find("PopoverTip/Container/OkButton");
                    var okButtonBtn = okButton.GetComponent<Button>();
                    // Clearing first keeps repeated Run calls from stacking duplicate hide
                    // handlers.
                    okButtonBtn.onClick.RemoveAllListeners();
                    okButtonBtn.onClick.AddListener(() =>
                    {
                        control.gameObject.SetActive(false);
                    });
                }
                    

            }
        }
    }
}
