using System;
using RichTextControl;
using RichTextControl.NewEditor;
using MeldeLor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Examples
{
    // The designer shell's window for 111's rich text editor panel: a click on a rich text control puts up
    // "Canvas/RichTextEditorInspector", the window RichTextEditorInspector.SetUp fills (its toolbar "TextEditor" and the
    // input field "Text/Horizontal/InputField" holding a copy of the control's text), and runs the panel's Update each
    // frame. "Selection" is the shell's stand-in for dragging over the text: "FIRST-LAST" (character indexes) selects
    // those characters in the panel's input field. Each change of the control's text prints "NAME.text = TEXT".
    internal static class DesignerRichTextEditor
    {
        public const string WindowName = "RichTextEditorInspector";

        /// <summary>Puts up the panel of the rich text control at or above clicked; false when there is none.</summary>
        public static bool Show(GameObject clicked)
        {
            var control = clicked.GetComponentInParent<IRichTextControl>();
            if (control == null) return false;
            var canvas = clicked.GetComponentInParent<Canvas>().transform;
            var old = canvas.Find(WindowName);
            if (old != null) UnityEngine.Object.DestroyImmediate(old.gameObject);

            var window = UICreator.CreateUIObject(WindowName, canvas.gameObject);
            window.AddComponent<Image>();
            var field = UICreator.CreateUIObject("InputField", UICreator.CreateUIObject("Horizontal", UICreator.CreateUIObject("Text", window)));
            field.AddComponent<Image>();
            UICreator.CreateUIObject("Text", field);
            UICreator.CreateUIObject("Placeholder", field).AddComponent<Text>();
            UICreator.CreateUIObject("Scrollbar", field).AddComponent<Scrollbar>();

            var inspector = new RichTextEditorInspector(control, window);
            inspector.SetUp();
            var name = ((Component)control).name;
            inspector.OnTextChanged = text => Debug.Log(name + ".text = " + text);
            window.AddComponent<PanelUpdater>().Inspector = inspector;

            var selection = new UguiInputFieldCreator().Create();
            selection.name = "Selection";
            selection.transform.SetParent(window.transform, false);
            selection.GetComponent<InputField>().onEndEdit.AddListener(range =>
            {
                var parts = range.Split('-');
                int first, last;
                if (parts.Length != 2 || !int.TryParse(parts[0], out first) || !int.TryParse(parts[1], out last)) return;
                inspector.InputField.SelectionAnchorPosition = first;
                inspector.InputField.SelectionFocusPosition = last + 1;
                Debug.Log("selected " + first + "-" + last + " in " + name + "'s editor");
            });
            Debug.Log("editor " + WindowName + " for " + name);
            return true;
        }

        /// <summary>Shows the styles at the panel's caret or selection on its toolbar, each frame.</summary>
        private class PanelUpdater : MonoBehaviour
        {
            public RichTextEditorInspector Inspector;

            private void Update()
            {
                Inspector.Update();
            }
        }
    }
}
