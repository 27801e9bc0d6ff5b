/*
 * Shows the guide object that the panel picks for the current play device and the given format,
 * and hides it again after five seconds. Showing another guide first hides the one already shown
 * and cancels its timer.
 */
using System;
using NDPluginsKit.UISystem;
using PlayerShellPlugin.Common.Log;
using Player.UniRx;
using UnityEngine;

namespace PlayerShellPlugin.Scripts.Widget.GuidPanel
{
    /// <summary>The guide over what is shown: the guide of the device and format (Panorama or a model) for 5 seconds.</summary>
    public class GuidPanelControl
    {
        private readonly GuidPanel _panel;
        private GameObject _shown;
        private IDisposable _hide;

        public GuidPanelControl()
        {
            _panel = FrameworkUIManager.GetInstance().OpenWnd<GuidPanel>(false) as GuidPanel;
        }

        public void ShowGuidPanel(string format)
        {
            if (_panel == null) return;
            if (_shown != null) _shown.SetActive(false);
            if (_hide != null) _hide.Dispose();
            _shown = _panel.GetCurrentGuidObj(GlobalValues.PlayDevice, format);
            if (_shown == null) return;
            _shown.SetActive(true);
            // The timer closes over this copy, so it hides the object it was started for even
            // after _shown changes.
            var shown = _shown;
            _hide = Observable.Timer(TimeSpan.FromSeconds(5)).Subscribe(_ => shown.SetActive(false));
        }
    }
}
