/*
 * Turns a plain uGUI slider into a play-progress bar: it is resized to 160 by 20, its Fill is
 * cloned as CacheFill behind the play fill, the handle is hidden, and a PlayProgress component is
 * set to a 0 to 100 range with value 40 and cache value 60.
 */
using System;
using MeldeLor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class PlayProgressCreator : ControlCreator
    {
        public override GameObject Create()
        {
            var sliderCreator = new UguiSliderCreator();
            var go =sliderCreator.Create();
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(160, 20);
            var fillArea = go.transform.Find("Fill Area");
            var fill = fillArea.Find("Fill");
            //缓冲条
            var rect = fillArea.GetComponent<RectTransform>();
            // Zero offsets stretch the fill area over the slider's full rect.
            rect.offsetMax = Vector2.zero;
            rect.offsetMin = Vector2.zero;
            var fillRect = fill.GetComponent<RectTransform>();
            fillRect.sizeDelta = Vector2.zero;
            // The clone is made under the fill area with local values kept; its name CacheFill is
            // the path PlayProgressLocalSkin looks up.
            var cloneFill = UnityEngine.Object.Instantiate(fill, fillArea, false);
            var tracker = new DrivenRectTransformTracker();
            if (cloneFill != null)
            {
                cloneFill.name = "CacheFill";
                var rectTran = cloneFill.GetComponent<RectTransform>();
                rectTran.anchorMax = new Vector2(0, 1);
                rectTran.anchorMin = new Vector2(0, 0);
                // As the first sibling the clone is drawn before the play fill, so the play fill
                // covers it where they overlap.
                cloneFill.SetAsFirstSibling();
                cloneFill.gameObject.AddComponent<CacheFill>();
                tracker.Add(cloneFill, rectTran, DrivenTransformProperties.Anchors);
            }
            var playProgress = go.AddComponent<PlayProgress>();
            playProgress.Slider.handleRect.gameObject.SetActive(false);
            playProgress.MaxValue = 100f;
            playProgress.MinValue = 0f;
            playProgress.Value = 40;
            playProgress.CacheValue = 60;
            go.name = "PlayProgress";
            return go;
        }
    }
}
