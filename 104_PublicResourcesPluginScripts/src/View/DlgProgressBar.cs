/*
 * Shows loading progress as a slider and a percentage label, both found by child path when the
 * dialog is entered. UpdateProgressValue takes a 0–1 fraction, and OnProgressFinished only
 * forwards to it.
 */
using NDPluginsKit.UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace PublicResourcesPlugin.Scripts.View
{
    /// <summary>
    /// 资源库进度条
    /// </summary>
    [UIResource("PublicResourcesPlugin", "DlgProgressBar")]
    public class DlgProgressBar : FrameworkBaseDlg
    {
        private Slider _slider;
        private Text _progressValue;

        public override void OnEnter()
        {
            base.OnEnter();
            
            // A missing child leaves the field null, which UpdateProgressValue then rejects.
            _slider = transform.Find("ProgressBar")?.GetComponent<Slider>();
            _progressValue = transform.Find("ProgressBar/ProgressValue")?.GetComponent<Text>();
        }

        /// <summary>
        ///  进度条完成时调用
        /// </summary>
        /// <param name="progress"></param>
        public void OnProgressFinished(float progress)
        {
            UpdateProgressValue(progress);
        }

        /// <summary>
        /// 刷新进度条 同时更新进度百分比
        /// </summary>
        /// <param name="progress"></param>
        public void UpdateProgressValue(float progress)
        {
            // Catches unbound or destroyed controls, including calls made before OnEnter, and logs
            // an error instead of updating.
            if (!_slider || !_progressValue)
            {
                Debug.LogError("进度条资源加载失败");
                return;
            }
            
            // "0.#" keeps at most one decimal. For example, 0.4567 shows 45.7%, 0.5 shows 50% and
            // 1 shows 100%. The slider clamps the value to its range, but the label shows the raw
            // figure, so 1.2 shows 120%.
            string progressStrShow = (progress * 100).ToString("0.#") + "%";

            _slider.value = progress;
            _progressValue.text = progressStrShow;
        }
    }
}
