/*
 * Assembles a custom toggle from a uGUI toggle. Create(name) names it, sets its height to 20, adds
 * a gray checkmark under "Background" and an "Image" beside the label, copies the label colour
 * into three state colours and then calls ApplayDefaultLayout. That method places a 20x20 box at
 * the top-left with both marks centred in it, and stretches the label and image over the rest from
 * x = 25. The result has the child names CustomToggle looks up. The class stays abstract because
 * it leaves the parameterless Create() to subclasses.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// 自定义Toggle，使用背景+Text/Image舞台结构
    /// </summary>
    public abstract class CustomToggleCreator : ControlCreator
    {
        #region 变量
        /// <summary>
        /// Target of the latest ApplayDefaultLayout call, read by Create_backgroundForVertical, so
        /// that method needs ApplayDefaultLayout to run first.
        /// </summary>
        private GameObject _tempObj;
        #endregion


        public GameObject Create(string name)
        {
            var toggleCreator = new UguiToggleCreator();
            var tempToggleObj = toggleCreator.Create();
            tempToggleObj.name = name;
            var toggleRectTransform = tempToggleObj.transform.GetComponent<RectTransform>();
            toggleRectTransform.sizeDelta = new Vector2(
                toggleRectTransform.sizeDelta.x,
                20);
            var checkMarkGrayCreator = new UguiImageCreator();
            var checkMarkGray = checkMarkGrayCreator.Create();
            checkMarkGray.name = "CheckmarkGray";
            // The gray mark is only parented here; SetCheckmarkGrayDefaultLayout later sets its
            // rect and finds it under this "CheckmarkGray" name.
            checkMarkGray.transform.SetParent(tempToggleObj.transform.Find("Background"));

            var imageCreator = new ImageCreator();
            var image = imageCreator.Create();
            image.name = "Image";
            image.transform.SetParent(tempToggleObj.transform);



            // Expects the toggle from UguiToggleCreator to carry a TextSelectableColor component
            // and a "Label" child with a Text.
            SetDefaultTextColorTransition(tempToggleObj);
            ApplayDefaultLayout(tempToggleObj);

            return tempToggleObj.gameObject;
        }

        public GameObject ApplayDefaultLayout(GameObject target)
        {
            _tempObj = target;
            SetBackgroundDefaultLayout(target);
            SetCheckmarkDefaultLayout(target);
            SetCheckmarkGrayDefaultLayout(target);
            SetLabelDefaultLayout(target);
            SetImageDefaultLayout(target);
            return target;
        }

        #region private function
        private void SetDefaultTextColorTransition(GameObject target)
        {
            var toggleTextColorTransition = target.GetComponent<TextSelectableColor>();
            var text = target.transform.Find("Label").GetComponent<Text>();
            // The chained assignment sets PressColor first, then HightLightColor, then
            // NormalColor, each firing the ColorBlock event once; DisableColor keeps its default.
            toggleTextColorTransition.ColorBlock.NormalColor =
                 toggleTextColorTransition.ColorBlock.HightLightColor =
                 toggleTextColorTransition.ColorBlock.PressColor = text.color;
        }

        private void SetBackgroundDefaultLayout(GameObject target)
        {
            GameObject background = target.transform.Find("Background").gameObject;
            // Pivot at the centre and anchors at the top-left: position (10, -10) with size 20
            // puts the box at x 0 to 20 and y 0 to -20, inside the 20-high toggle.
            SetLayout(background,
                Vector2.one * 0.5f,
                "Background",
                Vector2.up,
                Vector2.up,
                new Vector3(10, -10, 0),
                Vector3.one,
                Quaternion.identity,
                Vector2.one * 20);
        }

        private GameObject Create_backgroundForVertical(GameObject target)
        {
            // Reads the Background of the stored _tempObj, then centres the box and lifts it 10
            // units, unlike the top-left default layout.
            GameObject background = _tempObj.transform.Find("Background").gameObject;
            SetLayout(background,
                new Vector2(0.5f, 0.5f),
                "Background",
                new Vector2(0.5f, 0.5f),
                new Vector2(0.5f, 0.5f),
                new Vector3(0, 10, 0),
                new Vector3(1, 1, 1),
                new Quaternion(0, 0, 0, 1),
                new Vector2(20, 20));
            return background.gameObject;
        }

        private void SetCheckmarkDefaultLayout(GameObject target)
        {
            GameObject checkmark = target.transform.Find("Background/Checkmark").gameObject;
            checkmark.transform.SetParent(target.transform.Find("Background"));
            SetLayout(checkmark,
                new Vector2(0.5f, 0.5f),
                "Checkmark",
                new Vector2(0.5f, 0.5f),
                new Vector2(0.5f, 0.5f),
                new Vector3(0, 0, 0),
                new Vector3(1, 1, 1),
                new Quaternion(0, 0, 0, 1),
                new Vector2(20, 20));
        }

        private void SetCheckmarkGrayDefaultLayout(GameObject target)
        {
            GameObject checkmarkGray = target.transform.Find("Background/CheckmarkGray").gameObject;
            // Renames the gray mark to "CheckmarkGary", the name CustomToggle.Initialize searches
            // for. The lookup above uses the old name, so ApplayDefaultLayout expects a target
            // whose gray mark has not been renamed yet.
            SetLayout(checkmarkGray,
                new Vector2(0.5f, 0.5f),
                "CheckmarkGary",
                new Vector2(0.5f, 0.5f),
                new Vector2(0.5f, 0.5f),
                new Vector3(0, 0, 0),
                new Vector3(1, 1, 1),
                new Quaternion(0, 0, 0, 1),
                new Vector2(20, 20));
        }

        private void SetLabelDefaultLayout(GameObject target)
        {
            GameObject label = target.transform.Find("Label").gameObject;
            label.GetComponent<Text>().alignment = TextAnchor.MiddleLeft;
            label.transform.SetParent(target.transform);
            // Stretched anchors with size (-25, 0) and position (12.5, 0) give a left offset of 25
            // and a right offset of 0, so the label fills the control beside the 20-wide box.
            SetLayout(label,
                Vector2.one * 0.5f,
                "Label",
                Vector2.zero,
                Vector2.one,
                new Vector2(12.5f, 0),
                Vector3.one,
                Quaternion.identity,
                new Vector2(-25, 0));
        }

        private void SetImageDefaultLayout(GameObject target)
        {
            GameObject image = target.transform.Find("Image").gameObject;
            // Same rect as the label, so text and image share one slot and CustomToggle's Style
            // decides which one shows.
            SetLayout(image,
                Vector2.one * 0.5f,
                "Image",
                Vector2.zero,
                Vector2.one,
                new Vector2(12.5f, 0),
                Vector3.one,
                Quaternion.identity,
                new Vector2(-25, 0));
        }

        private void SetLayout(
            GameObject go,
            Vector2 pivot,
            string name,
            Vector2 anchorMin,
            Vector2 anchorMax,
            Vector2 anchoredPosition3D,
            Vector3 localScale,
            Quaternion rotation,
            Vector2 sizeDelta)
        {
            // Setting name through the RectTransform renames its GameObject. anchoredPosition3D
            // arrives as a Vector2, so z is always 0.
            var rectTransform = go.gameObject.GetComponent<RectTransform>();
            rectTransform.pivot = pivot;
            rectTransform.name = name;
            rectTransform.anchorMin = anchorMin;
            rectTransform.anchorMax = anchorMax;
            rectTransform.anchoredPosition3D = anchoredPosition3D;
            rectTransform.localScale = localScale;
            rectTransform.localRotation = rotation;
            rectTransform.sizeDelta = sizeDelta;
        }


        #endregion



    }
}
