/*
 * When entered, the dialog wires the button found as CloseBtn so a click runs clickCloseAction, if
 * set, and then asks the UI manager to close this dialog type.
 */
using System;
using NDPluginsKit.UISystem;
using UnityEngine.UI;

namespace WebPlayerPlugin
{
    /// <summary>The mobile layout's web page dialog; its close button raises clickCloseAction and closes it.</summary>
    [UIResource("WebPlayer/Prefabs", "DlgAndroidWebPage")]
    public class DlgAndroidWebPage : FrameworkBaseDlg
    {
        public Action clickCloseAction;

        public override void OnEnter()
        {
            base.OnEnter();
            var btn = new FrameworkUIBind(transform).GetComponent<Button>("CloseBtn");
            // If no CloseBtn is found, no click handler is added.
            if (btn != null) btn.onClick.AddListener(() =>
            {
                // The callback runs before the close request.
                if (clickCloseAction != null) clickCloseAction();
                FrameworkUIManager.GetInstance().CloseWnd<DlgAndroidWebPage>();
            });
        }
    }
}
