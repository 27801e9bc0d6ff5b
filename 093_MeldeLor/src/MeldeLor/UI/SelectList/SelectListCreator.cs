using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// Builds a select list: "Background", the item column "Content" (a vertical layout with a toggle group for the
    /// radio style) and the item "Template" (uGUI's toggle, with a SelectItem), on a SelectList.
    /// </summary>
    public class SelectListCreator : ControlCreator
    {
        public override GameObject Create()
        {
            var root = UICreator.CreateUIElementRoot("SelectList", new Vector2(160f, 90f));

            var background = UICreator.CreateUIObject("Background", root);
            background.AddComponent<Image>().type = Image.Type.Sliced;
            UICreator.Stretch(background.GetComponent<RectTransform>());

            var content = UICreator.CreateUIObject("Content", root);
            UICreator.Stretch(content.GetComponent<RectTransform>());
            var layout = content.AddComponent<VerticalLayoutGroup>();
            layout.childForceExpandHeight = false;
            layout.childControlHeight = false;
            content.AddComponent<ToggleGroup>();

            var template = new UguiToggleCreator().Create();
            template.name = "Template";
            template.transform.SetParent(root.transform, false);
            template.AddComponent<SelectItem>();

            root.AddComponent<SelectList>();
            return root;
        }
    }
}
