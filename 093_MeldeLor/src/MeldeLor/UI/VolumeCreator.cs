/*
 * Builds a 180 by 20 volume control in code: a root RectTransform named Volume holds an icon
 * toggle pinned to the left edge and a slider filling the remaining width. A VolumeControl
 * component is added only after both children exist under the root.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class VolumeCreator : ControlCreator
    {
        public override GameObject Create()
        {
            GameObject root = new GameObject("Volume");
            RectTransform rootTran = root.AddComponent<RectTransform>();
            rootTran.sizeDelta = new Vector2(180, 20);
            var toggle = CreateIcon(root);
            CreateProgress(root);
            var volume = root.AddComponent<VolumeControl>();
            volume.UpdateSkinVisiable(false);
            return root;
        }
        private void CreateProgress(GameObject root)
        {
            GameObject go = new UguiSliderCreator().Create();
            go.name = "Progressbar";
            go.transform.SetParent(root.transform);
            RectTransform rectTransform = go.GetComponent<RectTransform>();
            rectTransform.anchorMin = new Vector2(0, 0.5f);
            rectTransform.anchorMax = new Vector2(1f, 0.5f);
            // The slider is anchored across the full width at mid-height. The left offset of 20
            // leaves room for the 20-wide icon, and the vertical offsets of -10 and +10 make the
            // bar 20 high like the root.
            rectTransform.offsetMin = new Vector2(20, -10);
            rectTransform.offsetMax = new Vector2(0, 10);
            Slider slider = go.GetComponent<Slider>();
            // The range is set before the value because the slider clamps value to its current
            // range; assigned first, 60 would be clamped into the default range.
            slider.maxValue = 100;
            slider.minValue = 0;
            slider.value = 60;

        }
        private static Toggle CreateIcon(GameObject root)
        {
            GameObject go = new UguiToggleCreator().Create();
            go.name = "Icon";
            go.transform.SetParent(root.transform);
            RectTransform rectTransform = go.GetComponent<RectTransform>();
            rectTransform.sizeDelta = new Vector2(20, 20);
            rectTransform.anchorMin = new Vector2(0, 0.5f);
            rectTransform.anchorMax = new Vector2(0, 0.5f);
            rectTransform.anchoredPosition3D = new Vector3(10, 0, 0);
            GameObject labelGo = go.transform.Find("Label").gameObject;
            // The toggle's text label is hidden, leaving a bare icon.
            labelGo.SetActive(false);

            Toggle toggle = go.GetComponent<Toggle>();
            var toggleImg = toggle.targetGraphic;
            RectTransform imgTran = toggleImg.GetComponent<RectTransform>();
            // Both the background (targetGraphic) and the check graphic are stretched with zero
            // offsets so they fill the 20 by 20 icon exactly.
            imgTran.anchorMax = Vector2.one;
            imgTran.anchorMin = Vector2.zero;
            imgTran.offsetMax = Vector2.zero;
            imgTran.offsetMin = Vector2.zero;
            RectTransform gphicTran = toggle.graphic.GetComponent<RectTransform>();
            gphicTran.anchorMax = Vector2.one;
            gphicTran.anchorMin = Vector2.zero;
            gphicTran.offsetMax = Vector2.zero;
            gphicTran.offsetMin = Vector2.zero;
            return toggle;
        }
    }
}
