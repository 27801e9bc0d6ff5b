/*
 * Builds a message box entirely in code: a fixed 330×180 root that carries a MessageBox component,
 * a panel stretched over it, and title, message and button rows stacked inside that panel. Create
 * runs the steps in a fixed order, and the panel's VerticalLayoutGroup lays its children out in
 * sibling order, so the title sits above the message and the message above the buttons. Buttons
 * come from a factory that MessageBoxButtonCreator picks for MB_OKCANCEL. Each button's Button
 * component is recorded in MessageBox.Buttons, and the button is then moved into the horizontal
 * button row. The overload that takes an existing target is not supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeLor.UI.Extension;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI.Creator.Creator {
    public class MessageBoxCreator : ControlCreator {
        private readonly Vector2 _size = new Vector2(330, 180);
        private const string ControlName = "MessageBox";
        private const string TitleRootName = "Title";
        private const string MessageRootName = "Message";
        private const string ButtonsRootName = "ButtonGroup";

        public override GameObject Create() {
            var go = UICreator.CreateUIElementRoot(ControlName, _size);

            var messageBox = go.AddComponent<MessageBox>();
            // The list must exist before CreateButtons runs, because the factory loop appends to
            // it rather than replacing it.
            messageBox.Buttons = new List<Button>();

            // Title, message and button rows are all parented to this panel, and the order of the
            // three calls below is their vertical order on screen.
            var panelRoot = CreatePanel(go);

            CreateTitleArea(panelRoot);

            CreateMessageArea(panelRoot);

            // 按钮父对象
            var buttonRoot = CreateButtonRoot(panelRoot);

            // 创建若干按钮
            CreateButtons(messageBox, buttonRoot);

            return go;
        }

        /// <summary>
        /// 创建按钮
        /// </summary>
        /// <param name="messageBox"></param>
        /// <param name="parent"></param>
        private void CreateButtons(MessageBox messageBox, GameObject parent) {
            // The type is fixed here, so every box built by Create gets the button set of the
            // MB_OKCANCEL factory.
            var buttons = CreateButtons(messageBox, MessageBoxDefaultType.MB_OKCANCEL);
            foreach (var button in buttons) {
                // SetParent keeps world placement by default, so scale and position are reset
                // afterwards and the HorizontalLayoutGroup can place each button from a clean
                // local state.
                button.transform.SetParent(parent.transform);
                button.transform.localScale = Vector3.one;
                button.transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            }
        }

        /// <summary>
        /// 创建一组按钮
        /// </summary>
        /// <param name="messageBox"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private Button[] CreateButtons(MessageBox messageBox, MessageBoxDefaultType type) {
            var messageBoxButtonCreator = new MessageBoxButtonCreator();
            var factory = messageBoxButtonCreator.CreateButtonFactory(type);

            // When no factory matches the type, nothing is created, and whatever is already in
            // Buttons is returned, which is an empty array on a fresh box.
            if (factory == null) return messageBox.Buttons.ToArray();

            var buttons = factory.CreateButtons();
            foreach (var msgboxButton in buttons) {
                // Each button description from the factory becomes a GameObject, and only its
                // Button component is kept in the MessageBox list.
                var btn = messageBoxButtonCreator.CreateButton(msgboxButton);
                messageBox.Buttons.Add(btn.GetComponent<Button>());
            }

            return messageBox.Buttons.ToArray();
        }

        /// <summary>
        /// 创建按钮层
        /// </summary>
        /// <param name="root"></param>
        /// <returns></returns>
        private GameObject CreateButtonRoot(GameObject root) {
            var buttonRoot = new GameObject(ButtonsRootName);
            buttonRoot.transform.SetParent(root.transform);
            buttonRoot.AddComponent<Image>();

            var element = buttonRoot.AddComponent<LayoutElement>();
            // The panel's ContentSizeFitter sizes its height from the rows' preferred heights: 25
            // for the title, 95 for the message and 58 here, giving 178 plus any layout padding
            // and spacing.
            element.preferredHeight = 58;

            var group = buttonRoot.AddComponent<HorizontalLayoutGroup>();
            group.padding.left = 10;
            group.padding.right = 10;
            group.spacing = 10;
            group.childAlignment = TextAnchor.MiddleCenter;
            // With force-expand off on both axes, each button keeps its own preferred size, and
            // the row centres them with 10 px gaps and 10 px side padding.
            group.childForceExpandHeight = false;
            group.childForceExpandWidth = false;
            return buttonRoot;
        }

        /// <summary>
        /// 创建消息层
        /// </summary>
        /// <param name="root"></param>
        private void CreateMessageArea(GameObject root) {
            var messageRoot = new GameObject(MessageRootName);
            messageRoot.transform.SetParent(root.transform);

            var image = messageRoot.AddComponent<Image>();
            image.color = Color.white;

            var element = messageRoot.AddComponent<LayoutElement>();
            element.preferredHeight = 95;

            // The text is given the same 95 height as the row's preferred height, so the
            // placeholder text is centred vertically within the row.
            CreateText(messageRoot, 95, "这是您需要显示的内容");
        }

        /// <summary>
        /// 创建标题层
        /// </summary>
        /// <param name="root"></param>
        private void CreateTitleArea(GameObject root) {
            var titleRoot = new GameObject(TitleRootName);
            titleRoot.transform.SetParent(root.transform);

            var image = titleRoot.AddComponent<Image>();
            // Light grey, 225 of 255 on each channel, sets the title bar apart from the white
            // message area.
            image.color = new Color(225 / 255f, 225 / 255f, 225 / 255f);

            var element = titleRoot.AddComponent<LayoutElement>();
            element.preferredHeight = 25;
            CreateText(titleRoot, 25, "标题");
        }

        /// <summary>
        /// 创建面板
        /// </summary>
        /// <param name="root"></param>
        /// <returns></returns>
        private GameObject CreatePanel(GameObject root) {
            var panel = new GameObject("Panel");
            panel.transform.SetParent(root.transform);

            // Anchors at 0 and 1 with zero offsets make the panel fill the root; the vertical
            // fitter below then overrides only its height.
            var rect = panel.AddComponent<RectTransform>();
            rect.anchorMax = Vector2.one;
            rect.anchorMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
            rect.offsetMin = Vector2.zero;

            var panelImage = panel.AddComponent<Image>();
            panelImage.color = Color.yellow;

            var panelGroup = panel.AddComponent<VerticalLayoutGroup>();
            panelGroup.padding.left = 2;
            panelGroup.padding.right = 2;

            var panelFitter = panel.AddComponent<ContentSizeFitter>();
            panelFitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
            // Width is left unconstrained, so it keeps following the stretched anchors while the
            // height follows the content.
            panelFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;

            return panel;
        }

        /// <summary>
        /// 创建文本
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="height"></param>
        /// <param name="str"></param>
        private void CreateText(GameObject parent, int height, string str) {
            var creator = new UguiTextCreator();
            var text = creator.Create();
            text.transform.SetParent(parent.transform);
            var rect = text.GetComponent<RectTransform>();
            // The height goes into sizeDelta.y first. Both vertical anchors are 0.5, so
            // sizeDelta.y remains the height, while the horizontal anchors 0 to 1 with zero x
            // offsets stretch the text across the parent's full width.
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
            rect.anchorMax = new Vector2(1, 0.5f);
            rect.anchorMin = new Vector2(0, 0.5f);
            rect.offsetMax = new Vector2(0, rect.offsetMax.y);
            rect.offsetMin = new Vector2(0, rect.offsetMin.y);
            var t = text.GetComponent<Text>();
            t.text = str;
            t.fontSize = 20;
            t.alignment = TextAnchor.MiddleCenter;
        }

        /// <summary>
        /// Only fresh creation is supported; asking this creator to build onto an existing object
        /// throws.
        /// </summary>
        public override GameObject Create(GameObject target) {
            throw new NotSupportedException();
        }
    }
}
