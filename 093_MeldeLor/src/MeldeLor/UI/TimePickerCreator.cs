/*
 * Builds the time picker's GameObject tree in code. The root, sized by Size, holds an input field
 * with a clear button and an icon, and a square picker panel below it with hour, minute and second
 * scroll columns side by side. An AM/PM strip hangs under that panel, and a template button sits
 * on the root. Each helper makes one child, parents it, then sets anchors, pivot and offsets
 * relative to Size, so Size must be set before Create runs. TimePickerLocalSkinSuite finds
 * children through paths built from the constant names, so the names and those paths must change
 * together.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class TimePickerCreator : ControlCreator
    {
        /// <summary>
        ///     The size.
        /// </summary>
        public static Vector2 Size = new Vector2(180, 30);

        /// <summary>
        /// Used as GameObject names; paths such as "InputField/CleanButton" and
        /// "PickerPanel/ExtendPanel/AmToggle" in TimePickerLocalSkinSuite rely on these values.
        /// </summary>
        public const string TimePicker = "TimePicker";
        /// <summary>
        /// Shown as placeholder text while the input field is empty.
        /// </summary>
        public const string Placeholder = "请选择时间";
        public const string InputField = "InputField";
        public const string CleanButton = "CleanButton";
        public const string Icon = "Icon";
        public const string PickerPanel = "PickerPanel";
        public const string HourView = "HourView";
        public const string MinuteView = "MinuteView";
        public const string SecondView = "SecondView";
        public const string PickerPanelFrame = "PickerPanelFrame";
        public const string ExtendPanel = "ExtendPanel";
        public const string AmToggle = "AmToggle";
        public const string PmToggle = "PmToggle";
        public const string Template = "Template";

        /// <summary>
        ///     Create this instance.
        /// </summary>
        public override GameObject Create()
        {
            //TimePicker
            var timePickerObj = UICreator.CreateUIElementRoot(TimePicker, Size);

            //inputfield
            var inputFieldObj = CreateInputField(timePickerObj);
            //cleanbtn
            var cleanBtn = CreateCleanBtn(inputFieldObj);
            //icon
            CreateIcon(inputFieldObj);

            //PanelPicker
            var panelPickerObj = CreatePickerPanel(timePickerObj);
            // The width is a third of the panel, 180 / 3 = 60 by default. The height is 0 because
            // each column is anchored to stretch over the panel's full height, and a zero vertical
            // size delta then means exactly the parent's height.
            var area = new Vector2(Size.x / 3, 0);

            //hour
            var hourRectTransform = CreateScrollview(HourView, panelPickerObj, area);
            // Both horizontal anchors of each column sit at the panel's left edge, so these
            // offsets are absolute x ranges. With the default size, hour spans 0 to 60, minute 60
            // to 120 and second 120 to 180.
            hourRectTransform.offsetMin = new Vector2(0, 0);
            hourRectTransform.offsetMax = new Vector2(area.x, 0);

            //minute
            var minuteRectTransform = CreateScrollview(MinuteView, panelPickerObj, area);
            minuteRectTransform.offsetMin = new Vector2(area.x, 0);
            minuteRectTransform.offsetMax = new Vector2(area.x * 2, 0);
            //second
            var secondRectTransform = CreateScrollview(SecondView, panelPickerObj, area);
            secondRectTransform.offsetMin = new Vector2(area.x * 2, 0);
            secondRectTransform.offsetMax = new Vector2(area.x * 3, 0);

            //am and pm 
            var extendPanelObj = CreateExtendPanel(panelPickerObj);
            // With switch-off disallowed, the group keeps one of AM and PM on once either is on;
            // clicking the active toggle does not clear it.
            var toggleGroup = extendPanelObj.AddComponent<ToggleGroup>();
            toggleGroup.allowSwitchOff = false;
            // The toggles are 35 by 20, placed 8 and 44 from the strip's left edge, so PM starts
            // one unit after AM ends at 8 + 35 = 43.
            var ampmSize = new Vector2(35, 20);
            var amToggle = CreateToggle(extendPanelObj, ampmSize, 8);
            amToggle.name = AmToggle;
            amToggle.GetComponentInChildren<Text>().text = "AM";
            amToggle.GetComponent<Toggle>().group = toggleGroup;
            var pmToggle = CreateToggle(extendPanelObj, ampmSize, 44);
            pmToggle.name = PmToggle;
            pmToggle.GetComponentInChildren<Text>().text = "PM";
            pmToggle.GetComponent<Toggle>().group = toggleGroup;

            //createScrollviewCopy
            var templateBtn = CreateTemplateBtn(timePickerObj, new Vector2(area.x, 30));

            //设置组件初始状态
            panelPickerObj.transform.localScale = Vector3.zero;
            // The picker panel and template are hidden by zero scale, so they remain active
            // objects and their components keep running. The clear button and the AM/PM strip are
            // deactivated outright.
            cleanBtn.SetActive(false);
            extendPanelObj.SetActive(false);
            templateBtn.transform.localScale = Vector3.zero;

            // Order matters here. AddComponent on an active object runs Awake at once, and
            // TimePickerPanel.Awake looks for TimePicker among its parents, so TimePicker must
            // exist first.
            timePickerObj.AddComponent<TimePicker>();
            panelPickerObj.AddComponent<TimePickerPanel>();
            return timePickerObj;
        }

        /// <summary>
        /// Places the template button at the root's top-left corner with a top-left pivot, sized
        /// one column wide by 30 (60 by 30 by default). Its label is inset 10 units from the left.
        /// </summary>
        private static GameObject CreateTemplateBtn(GameObject timePickerObj, Vector2 templateSize)
        {
            var temp = new ButtonCreator().Create();
            temp.name = Template;
            Utility.SetParentAndAlign(temp, timePickerObj);
            var rect = temp.transform as RectTransform;
            rect.anchorMin = new Vector2(0, 1);
            rect.anchorMax = new Vector2(0, 1);
            rect.pivot = new Vector2(0, 1);
            rect.sizeDelta = templateSize;
            rect.anchoredPosition = new Vector2(0, 0);

            var templateText = temp.GetComponentInChildren<Text>();
            templateText.rectTransform.offsetMin = new Vector2(10, 0);
            return temp;
        }

        /// <summary>
        /// Pins a toggle to the vertical middle of the strip's left edge at startPostion. Its
        /// Background, Checkmark and Label are stretched to fill it, so the checkmark covers the
        /// whole background and the label is centered. These Find paths must match the children the
        /// toggle creator makes; a missing one returns null and the following GetComponent throws.
        /// </summary>
        private static GameObject CreateToggle(GameObject extendPanelObj, Vector2 ampmSize, float startPostion)
        {
            var temp = new UguiToggleCreator().Create();
            Utility.SetParentAndAlign(temp, extendPanelObj);
            var tempRect = temp.transform as RectTransform;
            tempRect.anchorMin = new Vector2(0, 0.5f);
            tempRect.anchorMax = new Vector2(0, 0.5f);
            tempRect.pivot = new Vector2(0, 0.5f);
            tempRect.sizeDelta = ampmSize;
            tempRect.anchoredPosition = new Vector2(startPostion, 0);

            var bgRect = temp.transform.Find("Background").GetComponent<RectTransform>();
            SetStretch(bgRect);
            var tagRect = temp.transform.Find("Background/Checkmark").GetComponent<RectTransform>();
            SetStretch(tagRect);
            tagRect.GetComponent<Image>().type = Image.Type.Sliced;

            //text
            var textRect = temp.transform.Find("Label").GetComponent<RectTransform>();
            SetStretch(textRect);
            textRect.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
            return temp;
        }

        /// <summary>
        /// Anchors the rect to its parent's corners with zero offsets, so it fills the parent
        /// exactly at any parent size.
        /// </summary>
        private static void SetStretch(RectTransform rect)
        {
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.pivot = new Vector2(0.5f, 0.5f);
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
        }

        /// <summary>
        /// The panel is anchored to the bottom edge of the given parent across its full width, with
        /// a top pivot. It spans from that edge down by Size.y, 30 units by default, so it hangs
        /// just below the picker panel. The later sizeDelta repeats the same Size.y height.
        /// </summary>
        private static GameObject CreateExtendPanel(GameObject timePickerObj)
        {
            var temp = new UguiImageCreator().Create();
            temp.name = ExtendPanel;
            Utility.SetParentAndAlign(temp, timePickerObj);
            var rectTransform = temp.transform as RectTransform;
            rectTransform.anchorMin = new Vector2(0, 0);
            rectTransform.anchorMax = new Vector2(1, 0);
            rectTransform.pivot = new Vector2(0, 1);
            rectTransform.offsetMin = new Vector2(0, -Size.y);
            rectTransform.offsetMax = new Vector2(0, 0);
            rectTransform.sizeDelta = new Vector2(0, Size.y);
            temp.GetComponent<Image>().type = Image.Type.Sliced;
            return temp;
        }

        private static void CrerateLine(GameObject frameObj, float startPostion, float lineWidth)
        {
            var lineObj = new UguiImageCreator().Create();
            Utility.SetParentAndAlign(lineObj, frameObj);
            var rectTransform = lineObj.transform.GetComponent<RectTransform>();
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = new Vector2(0, 1);
            rectTransform.pivot = new Vector2(0, 0.5f);
            rectTransform.offsetMin = new Vector2(startPostion - lineWidth * 0.5f, lineWidth);
            rectTransform.offsetMax = new Vector2(startPostion + lineWidth * 0.5f, -lineWidth);
            rectTransform.sizeDelta = new Vector2(lineWidth, -lineWidth * 2);

            lineObj.GetComponent<Graphic>().raycastTarget = false;
        }

        private static GameObject CreateFrame(GameObject pickerPanelObj)
        {
            var temp = new UguiImageCreator().Create();
            temp.name = PickerPanelFrame;
            Utility.SetParentAndAlign(temp, pickerPanelObj);
            var rectTransform = temp.transform as RectTransform;
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.pivot = new Vector2(0.5f, 0.5f);
            rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;

            temp.GetComponent<Graphic>().raycastTarget = false;
            return temp;
        }

        /// <summary>
        /// Makes a Size.x square (180 by 180 by default) anchored at the root's top-left and moved
        /// down by Size.y + 2 = 32. This leaves a two-unit gap under the input field.
        /// </summary>
        private static GameObject CreatePickerPanel(GameObject timePickerObj)
        {
            var pickerSize = new Vector2(Size.x, Size.x);
            var temp = new UguiImageCreator().Create();
            temp.name = PickerPanel;
            Utility.SetParentAndAlign(temp, timePickerObj);
            var rectTransform = temp.transform as RectTransform;
            rectTransform.anchorMin = new Vector2(0f, 1f);
            rectTransform.anchorMax = new Vector2(0f, 1f);
            rectTransform.pivot = new Vector2(0f, 1f);
            rectTransform.sizeDelta = pickerSize;
            rectTransform.anchoredPosition = new Vector2(0, -Size.y - 2f);

            return temp;
        }

        /// <summary>
        /// A 16 by 16 image at the input field's right edge, centered vertically and 8 units in
        /// from the right.
        /// </summary>
        private static void CreateIcon(GameObject inputFieldObj)
        {
            var temp = new UguiImageCreator().Create();
            temp.name = Icon;
            Utility.SetParentAndAlign(temp, inputFieldObj);
            var rectTransform = temp.transform as RectTransform;
            rectTransform.anchorMin = new Vector2(1, 0.5f);
            rectTransform.anchorMax = new Vector2(1, 0.5f);
            rectTransform.pivot = new Vector2(1, 0.5f);
            rectTransform.sizeDelta = new Vector2(16, 16);
            rectTransform.anchoredPosition = new Vector2(-8, 0);
        }

        /// <summary>
        /// Uses the same rect as the icon, so the clear button sits on top of it; Create
        /// deactivates it at first. Normal and disabled use a lighter gray, while highlighted and
        /// pressed use a darker gray. The label text is emptied so only the image shows.
        /// </summary>
        private static GameObject CreateCleanBtn(GameObject inputFieldObj)
        {
            var temp = new UguiButtonCreator().Create();
            temp.name = CleanButton;
            var colorBlock = new UnityEngine.UI.ColorBlock();

            colorBlock.disabledColor = colorBlock.normalColor = new Color32(0x99,0x99,0x99, 0xff);
            colorBlock.pressedColor = colorBlock.highlightedColor = new Color32(0x66,0x66,0x66, 0xff);

            temp.GetComponent<Selectable>().colors = colorBlock;
            Utility.SetParentAndAlign(temp, inputFieldObj);
            var rectTransform = temp.transform as RectTransform;
            rectTransform.anchorMin = new Vector2(1, 0.5f);
            rectTransform.anchorMax = new Vector2(1, 0.5f);
            rectTransform.pivot = new Vector2(1, 0.5f);
            rectTransform.sizeDelta = new Vector2(16, 16);
            rectTransform.anchoredPosition = new Vector2(-8, 0);
            rectTransform.GetComponentInChildren<Text>().text = string.Empty;
            return temp;
        }

        /// <summary>
        /// Sizes the field to the whole Size and colors the placeholder a lighter gray than the
        /// typed text. The cast assumes the placeholder graphic is a Text; any other Graphic makes
        /// it throw.
        /// </summary>
        private static GameObject CreateInputField(GameObject timePickerObj)
        {
            var inputFieldObj = new UguiInputFieldCreator().Create();
            inputFieldObj.name = InputField;
            var rectTransform = inputFieldObj.transform as RectTransform;
            rectTransform.sizeDelta = Size;

            var inputField = inputFieldObj.GetComponent<InputField>();
            var placeHolder = (Text)inputField.placeholder;
            placeHolder.text = Placeholder;
            placeHolder.color = new Color32(0x99,0x99,0x99, 0xff);
            inputField.textComponent.color = new Color32(0x66,0x66,0x66, 0xff);
            Utility.SetParentAndAlign(inputFieldObj, timePickerObj);
            return inputFieldObj;
        }

        /// <summary>
        /// 创建滑动文本区,时，分，秒
        /// </summary>
        private RectTransform CreateScrollview(string name, GameObject parentObj, Vector2 size)
        {
            // Each column is anchored to the parent's left edge and stretched vertically, with
            // size.x as its width. FixedWidth and FixedHeigh take size truncated to int, so with
            // the area Create passes they are 60 and 0. The white color leaves the skin sprite's
            // own colors untinted.
            var scrollviewObj = new ScrollviewCreator().Create();
            scrollviewObj.name = name;
            Utility.SetParentAndAlign(scrollviewObj, parentObj);
            scrollviewObj.GetComponent<Image>().color = Color.white;
            var rectTransform = scrollviewObj.transform as RectTransform;
            rectTransform.anchorMin = new Vector2(0f, 0f);
            rectTransform.anchorMax = new Vector2(0f, 1f);
            rectTransform.pivot = new Vector2(0f, 1f);
            rectTransform.sizeDelta = size;

            var scroll = scrollviewObj.GetComponent<ScrollViewExtend>();
            scroll.FixedWidth = (int)size.x;
            scroll.FixedHeigh = (int)size.y;
            return rectTransform;
        }
    }
}
