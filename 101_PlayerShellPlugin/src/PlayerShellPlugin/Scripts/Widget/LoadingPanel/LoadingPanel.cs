/*
 * Drives a loading bar: callers set its progress and tip text, and a listener registered in
 * OnEnter keeps a percent label and a cursor in step with the bar's value. The bar's width is 800
 * units times a scale factor, which SetScaleFactor derives from the window state.
 */
using NDPluginsKit.UISystem;
using PlayerShellCommon.EasyTouchBundle;
using PlayerShellCommon.Data;
using UnityEngine;
using UnityEngine.UI;

namespace PlayerShellPlugin.Scripts.Widget.LoadingPanel
{
    [UIResource("PlayerShellPlugin/loadingpanel")]
    public class LoadingPanel : FrameworkBaseDlg
    {
        [TransformSearch("LoadingBar", "UnityEngine.UI.Slider")]
        Slider _loadingBar;
        [TransformSearch("LoadingBar/Tips", "UnityEngine.UI.Text")]
        Text _tips;
        [TransformSearch("LoadingBar/Cursor/Background/Percent", "UnityEngine.UI.Text")]
        Text _percentText;
        [TransformSearch("LoadingBar/Cursor", "UnityEngine.RectTransform")]
        RectTransform _cursorTr;

        private float _defaultWidth = 800f;
        private float _scaleFactor = 1f;
        
        public override void OnEnter()
        {
            base.OnEnter();
            UiBind.AutoSetField(this, transform);

            _loadingBar.rectTransform().sizeDelta = new Vector2(_defaultWidth * _scaleFactor, 40f);
            _loadingBar.maxValue = 1;
            _loadingBar.minValue = 0;
            _loadingBar.onValueChanged.AddListener((percent) => {
                // The cast truncates, so 0.999 shows 99% and only a full bar shows 100%.
                _percentText.text = string.Format("{0}%", (int)(percent * 100));
                // The cursor's x is the bar width times the value, less 10; at factor 1 and a
                // value of 0.5 that is 390.
                _cursorTr.anchoredPosition = new Vector2(_defaultWidth * _scaleFactor * percent - 10, _cursorTr.anchoredPosition.y);
            });
        }

        public void SetProcess(float percent)
        {
            // The Slider clamps the value to the 0..1 range set in OnEnter, and the listener runs
            // only when the value actually changes.
            _loadingBar.value = percent;
        }

        public void SetTips(string tips)
        {
            _tips.text = tips;
        }

        public void SetScaleFactor(int width)
        {
            if (GlobalValues.CurrentWindowInfo.playerWindowState == PlayerWindowState.InsetWindow)
            {
                // With a width of at least 650, the factor is 650 / width, so 1300 gives 0.5 and a
                // 400-unit bar. A narrower width sets the factor to 1, not to a ratio.
                var tmp = (_defaultWidth - 150f) <= width ? (_defaultWidth - 150f) / width : 1f;
                _scaleFactor = tmp;
            }
            else
            {
                _scaleFactor = 1f;
            }
            // Only the bar is resized here; the cursor keeps its x until the next value change.
            _loadingBar.rectTransform().sizeDelta = new Vector2(_defaultWidth * _scaleFactor, 40f);
        }
    }
}
