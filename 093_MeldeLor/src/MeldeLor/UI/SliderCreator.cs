/*
 * Builds a decorated uGUI slider. A stock slider from UguiSliderCreator is resized and its
 * Background, Fill Area and Handle parts are re-anchored. Extra children are then added for tick
 * marks, a handle popover, min and max labels, a value label and a decimal input field, all
 * created inactive and none switched on here. Finally a SliderExtension receives the
 * ImageSpriteSwap components of the background, fill and handle. The names passed to Find must
 * match UguiSliderCreator's children, or the GetComponent calls that follow throw.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// 创建一个Slider
    /// </summary>
    public class SliderCreator : ControlCreator
    {
        public override GameObject Create(GameObject root)
        {
            #region Slider创建部分
            //使用Ugui创建器创建一个Slider对象
            var sliderRoot = new UguiSliderCreator().Create();
            var rootRectTransform = sliderRoot.GetComponent<RectTransform>();
            // The root is 220 by 18 units; the vertical bands below are fractions of this 18-unit
            // height.
            rootRectTransform.sizeDelta = new Vector2(220f,18f);
            #endregion

            //背景创建
            var background = sliderRoot.transform.Find("Background");

            var backgroundSp = background.gameObject.AddComponent<ImageSpriteSwap>();

            var rectTransform = background.GetComponent<RectTransform>();
            // Anchors 0.4 to 0.6 with zero sizeDelta give a full-width strip through the middle
            // 20% of the height, 0.2 × 18 = 3.6 units tall.
            rectTransform.anchorMin = new Vector2(0, 0.4f);
            rectTransform.anchorMax = new Vector2(1, 0.6f);
            rectTransform.sizeDelta = new Vector2(0, 0);

            //填充部分
            var fillArea = sliderRoot.transform.Find("Fill Area");
            var fillAreaRectTransform = fillArea.GetComponent<RectTransform>();
            // This is the same middle band as the background, so the fill lies exactly over it.
            fillAreaRectTransform.anchorMin = new Vector2(0, 0.4f);
            fillAreaRectTransform.anchorMax = new Vector2(1, 0.6f);
            fillAreaRectTransform.anchoredPosition = new Vector2(0, 0);
            fillAreaRectTransform.sizeDelta = new Vector2(0, 0);

            var fill = fillArea.Find("Fill");
            var fillSp = fill.gameObject.AddComponent<ImageSpriteSwap>();
            var fillRectTransform = fill.GetComponent<RectTransform>();
            // uGUI's Slider drives the Fill anchors from its value, so a zero sizeDelta makes the
            // fill span exactly the filled fraction.
            fillRectTransform.sizeDelta = new Vector2(0, 0);

            #region 刻度点创建
            {
                // Node holds an empty NodeGroup container and an inactive Template dot with a
                // caption text.
                var nodeRootGo = UICreator.CreateUIObject("Node", sliderRoot);
                // Index 2 makes Node the third child. uGUI draws later siblings on top, so ticks
                // render above the first two children and below any later ones.
                nodeRootGo.transform.SetSiblingIndex(2);
                if (nodeRootGo.transform is RectTransform nodeRect)
                {
                    nodeRect.anchorMin = new Vector2(0, 0.4f);
                    nodeRect.anchorMax = new Vector2(1, 0.6f);
                    nodeRect.sizeDelta = new Vector2(0, 0);
                }

                //刻度点数组装容器
                var nodeGroup = UICreator.CreateUIObject("NodeGroup", nodeRootGo);
                if (nodeGroup.transform is RectTransform nodeGroupRect)
                {
                    nodeGroupRect.anchorMin = new Vector2(0, 0);
                    nodeGroupRect.anchorMax = new Vector2(1, 1);
                    nodeGroupRect.sizeDelta = new Vector2(0, 0);
                }

                //刻度点模板
                var nodeTemplateGo = UICreator.CreateUIObject("Template", nodeRootGo);
                // The template anchors to the left-middle point with a centred pivot. An
                // anchoredPosition x of d therefore puts the dot's centre d units from the band's
                // left edge; on the 220-unit width, x = 110 centres it.
                if (new ImageCreator().Create(nodeTemplateGo).transform is RectTransform nodeTemplateRect)
                {
                    nodeTemplateRect.anchorMin = new Vector2(0, 0.5f);
                    nodeTemplateRect.anchorMax = new Vector2(0, 0.5f);
                    nodeTemplateRect.pivot = new Vector2(0.5f, 0.5f);
                    nodeTemplateRect.sizeDelta = new Vector2(10, 10);
                }

                // Raycasts are off so tick dots do not catch pointer events aimed at the slider.
                nodeTemplateGo.GetComponent<Image>().raycastTarget = false;

                //刻度点模板文本
                var textGo = new UguiTextCreator().Create(UICreator.CreateUIObject("Text", nodeTemplateGo));
                if (textGo.transform is RectTransform nodeTemplateTextRect)
                {
                    // The caption sits 20 units below the dot centre, and Overflow lets text wider
                    // than 40 units spill sideways instead of wrapping.
                    nodeTemplateTextRect.anchoredPosition = new Vector2(0, -20);
                    nodeTemplateTextRect.sizeDelta = new Vector2(40, 40);
                    Text text = textGo.GetComponent<Text>();
                    text.alignment = TextAnchor.MiddleCenter;
                    text.horizontalOverflow = HorizontalWrapMode.Overflow;
                    text.raycastTarget = false;
                    text.supportRichText = false;
                }

                nodeTemplateGo.gameObject.SetActive(false);
                nodeRootGo.SetActive(false);
            }
            #endregion

            #region 滑动区域
            var handleArea = sliderRoot.transform.Find("Handle Slide Area");
            var handleAreaRectTransform = handleArea.GetComponent<RectTransform>();
            // The slide area stretches over the whole slider, so the handle travels the full
            // 220-unit width.
            handleAreaRectTransform.anchorMin = new Vector2(0, 0);
            handleAreaRectTransform.anchorMax = new Vector2(1, 1);
            handleAreaRectTransform.sizeDelta = new Vector2(0, 0);

            //滑动按钮
            var handle = handleArea.transform.Find("Handle");
            var handleSp = handle.gameObject.AddComponent<ImageSpriteSwap>();
            var handleRectTransform = handle.GetComponent<RectTransform>();
            // uGUI's Slider sets the handle anchors; for a horizontal slider both x anchors sit at
            // the normalized value and y spans 0 to 1. This gives an 18-unit-wide handle as tall
            // as the 18-unit slide area.
            handleRectTransform.sizeDelta = new Vector2(18, 0);
            #region 滑块气泡弹泡
            // The popover is a child of the handle, so it moves with it; it is a 50 by 25 box
            // lifted 30 units from its anchor point.
            var handlePopover = UICreator.CreateUIObject("Popover", handle.gameObject);
            new ImageCreator().Create(handlePopover);
            var popoverTextGo = UICreator.CreateUIObject("Text", handlePopover);
            // This text creator instance is reused for the extremum texts and the value label
            // below.
            var uguiTextCreator = new UguiTextCreator();
            var popoverText = uguiTextCreator.Create(popoverTextGo).GetComponent<Text>();
            popoverText.text = string.Empty;
            popoverText.supportRichText = false;
            popoverText.raycastTarget = false;
            popoverText.alignment = TextAnchor.MiddleCenter;
            popoverText.horizontalOverflow = HorizontalWrapMode.Overflow;
            popoverText.rectTransform.anchorMin = new Vector2(0, 0);
            popoverText.rectTransform.anchorMax = new Vector2(1, 1);
            popoverText.rectTransform.sizeDelta = new Vector2(0, 0);
            popoverText.rectTransform.offsetMin = new Vector2(0, 0);

            var popoverRect = handlePopover.GetComponent<RectTransform>();
            popoverRect.sizeDelta = new Vector2(50, 25);
            popoverRect.anchoredPosition = new Vector2(0.0f, 30f);
            handlePopover.gameObject.SetActive(false);

            #endregion
            #endregion

            #region 极值区域
            {
                //最大值，最小值布置
                var extremum = UICreator.CreateUIObject("Extremum", sliderRoot);
                if (extremum.transform is RectTransform extremumRect)
                {
                    extremumRect.anchorMin = new Vector2(0, 0f);
                    extremumRect.anchorMax = new Vector2(1, 1);
                    extremumRect.sizeDelta = new Vector2(0, 0);
                }

                var minGo = UICreator.CreateUIObject("Min", extremum);
                var minText = uguiTextCreator.Create(minGo).GetComponent<Text>();
                minText.text = string.Empty;
                minText.supportRichText = false;
                minText.raycastTarget = false;
                minText.alignment = TextAnchor.MiddleCenter;
                minText.horizontalOverflow = HorizontalWrapMode.Overflow;
                // The min text is anchored at the left-middle point with a centred pivot, so it is
                // centred on the slider's left end and sits 20 units below its middle. With
                // ExtremumTextSize 60 by 30, it reaches 30 units past each side of that end.
                minText.rectTransform.anchorMin = new Vector2(0, 0.5f);
                minText.rectTransform.anchorMax = new Vector2(0, 0.5f);
                minText.rectTransform.sizeDelta = SliderDefine.ExtremumTextSize;
                minText.rectTransform.pivot = new Vector2(0.5f, 0.5f);
                minText.rectTransform.anchoredPosition = new Vector2(0, -20f);

                var maxGo = UICreator.CreateUIObject("Max", extremum);
                var maxText = uguiTextCreator.Create(maxGo).GetComponent<Text>();
                maxText.text = string.Empty;
                maxText.supportRichText = false;
                maxText.raycastTarget = false;
                maxText.alignment = TextAnchor.MiddleCenter;
                maxText.horizontalOverflow = HorizontalWrapMode.Overflow;
                maxText.rectTransform.anchorMin = new Vector2(1, 0.5f);
                maxText.rectTransform.anchorMax = new Vector2(1, 0.5f);
                maxText.rectTransform.sizeDelta = SliderDefine.ExtremumTextSize;
                maxText.rectTransform.pivot = new Vector2(0.5f, 0.5f);
                maxText.rectTransform.anchoredPosition = new Vector2(0, -20f);

                extremum.SetActive(false);
            }
            #endregion

            #region 值的文本标签
            {
                var go = UICreator.CreateUIObject("Label", sliderRoot);
                var text = uguiTextCreator.Create(go).GetComponent<Text>();
                text.text = string.Empty;
                text.supportRichText = false;
                text.raycastTarget = false;
                text.alignment = TextAnchor.MiddleLeft;
                text.rectTransform.anchorMin = new Vector2(1, 0.5f);
                text.rectTransform.anchorMax = new Vector2(1, 0.5f);
                text.rectTransform.pivot = new Vector2(0.5f, 0.5f);
                text.rectTransform.sizeDelta = SliderDefine.TextSize;
                // The centred pivot sits at TextSize.x / 2 + 10, so the label's left edge lands 10
                // units past the slider's right end. With the default 50-unit width, x = 35 and
                // the left edge is at 35 - 25 = 10.
                text.rectTransform.anchoredPosition = new Vector2(SliderDefine.TextSize.x * 0.5f + 10f, 0);
                go.SetActive(false);
            }

            #endregion

            #region value 数值输入框
            {
                var go = new UguiInputFieldCreator();
                var inputFieldGo = go.Create();
                new ImageCreator().Create(inputFieldGo);
                if (inputFieldGo.transform is RectTransform rect)
                {
                    rect.SetParent(sliderRoot.transform, false);
                    rect.anchorMin = new Vector2(1, 0.5f);
                    rect.anchorMax = new Vector2(1, 0.5f);
                    rect.pivot = new Vector2(0.5f, 0.5f);
                    rect.sizeDelta = SliderDefine.InputFiledSize;
                    // The same rule as the label applies: the default 60-unit width gives x = 40,
                    // so the field starts 10 units past the right end, at the same spot as the
                    // value label.
                    rect.anchoredPosition = new Vector2(SliderDefine.InputFiledSize.x * 0.5f + 10f, 0);
                }

                // DecimalNumber limits typing to decimal numbers, and the emptied placeholder
                // shows nothing while the field is blank.
                inputFieldGo.GetComponent<InputField>().contentType = InputField.ContentType.DecimalNumber;
                (inputFieldGo.GetComponent<InputField>().placeholder as Text).text = string.Empty;
                inputFieldGo.gameObject.SetActive(false);
            }
            #endregion

            #region 插件装配
            //将变化量均转移至组件上
            var extension = sliderRoot.AddComponent<SliderExtension>();
            // The other added parts are not assigned here; they exist only as named children of
            // sliderRoot.
            extension.Background = backgroundSp;
            extension.Fill = fillSp;
            extension.Handle = handleSp;
            #endregion

            return sliderRoot;

        }

        public override GameObject Create()
        {
            // The parameterless overload passes null, and both overloads build the same slider.
            return Create(null);
        }
    }
}
