using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autofac;
using Common;
using Common._3dpControl;
using MeldeLor.UI;
using NAssetsDatabase;
using NAssetsDatabase.NEditor;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.UI;

namespace Examples
{
    // The designer shell's side of the controls' editor panels (Common.Editor subclasses, [ControlEditor(typeof(T))] and
    // registered as IEditor, found through 139's GetEditors and the shell's IEditorManager): a click in a control shows the
    // panels of the nearest control up from the clicked object that has any, at "Canvas/RESPATH" (one control's at a
    // time), and the shell's services those panels open: a colour picker and an asset browser, each an input field put up
    // under the canvas ("Canvas/ColorPicker", "Canvas/AssetBrowser").
    internal static class DesignerEditors
    {
        private static readonly List<IEditor> _shown = new List<IEditor>();

        public static void Show(GameObject clicked)
        {
            if (DesignerRichTextEditor.Show(clicked)) return;
            for (var t = clicked.transform; t != null; t = t.parent)
            {
                var control = t.GetComponent<Control>();
                var editors = control == null ? null : control.GetEditors();
                if (editors == null || editors.Count == 0) continue;
                foreach (var editor in _shown) editor.Destroy();
                _shown.Clear();
                foreach (var editor in editors)
                {
                    editor.CreateInspectorGui().transform.SetParent(clicked.GetComponentInParent<Canvas>().transform, false);
                    _shown.Add(editor);
                    Debug.Log("editor " + editor.BarTitle + " for " + control.name);
                }
                return;
            }
        }

        /// <summary>An input field under the canvas, made on first use; ending its edit hands the text to onEnd.</summary>
        internal static InputField Field(string name, Action<string> onEnd)
        {
            var canvas = GameObject.Find("Canvas");
            var existing = canvas.transform.Find(name);
            var go = existing != null ? existing.gameObject : new UguiInputFieldCreator().Create();
            go.name = name;
            go.transform.SetParent(canvas.transform, false);
            go.SetActive(true);
            var field = go.GetComponent<InputField>();
            field.onEndEdit.RemoveAllListeners();
            field.onEndEdit.AddListener(text => onEnd(text));
            return field;
        }
    }

    /// <summary>The shell's colour picker: Show puts up "Canvas/ColorPicker", which takes #RRGGBB or #RRGGBBAA.</summary>
    [Register(Singleton = true)]
    internal class DesignerColorPicker : IColorPicker
    {
        public Color Color { get; set; }

        public void Show(Action<Color> colorCallback)
        {
            DesignerEditors.Field("ColorPicker", text =>
            {
                uint rgba;
                var hex = text.Trim().TrimStart('#');
                if (hex.Length == 6) hex += "FF";
                if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgba)) return;
                Color = new Color32((byte)(rgba >> 24), (byte)(rgba >> 16), (byte)(rgba >> 8), (byte)rgba);
                colorCallback?.Invoke(Color);
            });
        }
    }

    /// <summary>The shell's asset browser: OpenAssets puts up "Canvas/AssetBrowser", which takes an asset's identifier.</summary>
    [Register(Singleton = true)]
    internal class DesignerAssetBrowser : INAssetBrowser
    {
        public Action<string, int, int> OnAssetBindEvent { get; set; }

        public Action<string> OnAssetFileSelectedEvent { get; set; }

        public void OpenAssets()
        {
            DesignerEditors.Field("AssetBrowser", text => OnAssetBindEvent?.Invoke(text, 1, 0));
        }

        public void OpenAssetFilePicker(IAssetDescription description)
        {
            DesignerEditors.Field("AssetBrowser", text => OnAssetFileSelectedEvent?.Invoke(text));
        }
    }
}
