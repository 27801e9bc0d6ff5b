using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// Builds a 300x200 empty-state block: a background image with a 64x64 "Icon", a "Text" ("暂无数据") and a
    /// 100x30 "Button" ("刷新"), then the NullStatus that lays them out.
    /// </summary>
    public class NullStatusCreator : ControlCreator
    {
        public override GameObject Create()
        {
            var imageCreator = new ImageCreator();
            var root = imageCreator.Create(UICreator.CreateUIElementRoot("NullStatus", new Vector2(300, 200)));

            var icon = imageCreator.Create();
            icon.name = "Icon";
            Utility.SetParentAndAlign(icon, root);
            icon.GetComponent<RectTransform>().sizeDelta = new Vector2(64, 64);

            var text = new UguiTextCreator().Create(UICreator.CreateUIObject("Text", root)).GetComponent<Text>();
            text.text = "暂无数据";
            text.alignment = TextAnchor.MiddleCenter;
            text.rectTransform.sizeDelta = new Vector2(200, 30);

            var button = new UguiButtonCreator().Create();
            button.name = "Button";
            Utility.SetParentAndAlign(button, root);
            button.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 30);
            button.GetComponentInChildren<Text>().text = "刷新";

            root.AddComponent<NullStatus>();
            return root;
        }
    }
}
