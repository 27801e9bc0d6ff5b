using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI.TextEditor
{
    /// <summary>
    /// Builds the formatting toolbar: RichTextEditor's rows (the "MeldeLor/RichTextEditor" prefab), a "Title" bar with
    /// a "Close" button and a "Paragraph" row (Left, Center, Right, Justify, Upper, Middle, Lower, each a Button with
    /// a Check mark, and the Rowspacing dropdown), then the TextEditor on its root.
    /// </summary>
    public class TextEditorCreator : ControlCreator
    {
        private static readonly string[] ParagraphItems = { "Left", "Center", "Right", "Justify", "Upper", "Middle", "Lower" };

        public override GameObject Create()
        {
            var root = Object.Instantiate(UnityEngine.Resources.Load<GameObject>("MeldeLor/RichTextEditor"));
            root.name = "TextEditor";

            var title = UICreator.CreateUIObject("Title", root);
            title.AddComponent<Image>();
            var close = UICreator.CreateUIObject("Close", title);
            close.AddComponent<Image>();
            close.AddComponent<Button>();

            var paragraph = UICreator.CreateUIObject("Paragraph", root);
            paragraph.AddComponent<HorizontalLayoutGroup>();
            foreach (var name in ParagraphItems)
            {
                var item = UICreator.CreateUIObject(name, paragraph);
                var button = UICreator.CreateUIObject("Button", item);
                button.AddComponent<Image>();
                button.AddComponent<Button>();
                var check = UICreator.CreateUIObject("Check", button);
                check.AddComponent<Image>();
                check.SetActive(false);
            }

            var rowspacing = UICreator.CreateUIObject("Rowspacing", paragraph);
            rowspacing.AddComponent<Image>();
            var dropdown = rowspacing.AddComponent<Dropdown>();
            var label = UICreator.CreateUIObject("Label", rowspacing);
            dropdown.captionText = label.AddComponent<Text>();

            root.AddComponent<TextEditor>();
            return root;
        }
    }
}
