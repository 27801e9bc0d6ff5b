/*
 * Title bar dialog whose title text and close button are bound by path in OnEnter; a click invokes
 * every handler added to CloseAction, and SetTitle writes the text, so OnEnter must run first.
 */
using System;
using NDPluginsKit;
using NDPluginsKit.UISystem;
using UnityEngine.UI;

namespace PlayerShellPlugin.Scripts.Widget.TitleBar
{
    [UIResource("PlayerShellPlugin/titlebar")]
    internal class TitleBar : FrameworkBaseDlg
    {
        [TransformSearch("titlebarbg/title")]
        private Text _titleText;
        [TransformSearch("titlebarbg/closebutton")]
        private Button _closeButton;

        public event Action CloseAction;

        public override void OnEnter()
        {
            base.OnEnter();
            UiBind.AutoSetField(this, transform);
            _closeButton.onClick.AddListener(() =>
            {
                CloseAction?.Invoke();
            });
        }

        public void SetTitle(string title)
        {
            _titleText.text = title;
        }
    }
}
