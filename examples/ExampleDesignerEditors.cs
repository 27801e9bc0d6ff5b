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
using UnityEngine;
using UnityEngine.UI;

namespace Examples
{
    // The designer shell's side of the controls' editor panels (Common.Editor subclasses, [ControlEditor(typeof(T))] and
    // registered as IEditor): a click in a control shows the panel of the nearest control up from the clicked object that
    // has one, at "Canvas/RESPATH" (one panel at a time), and the shell's services those panels open: a colour picker and
    // an asset browser, each an input field put up under the canvas ("Canvas/ColorPicker", "Canvas/AssetBrowser").
    internal static class DesignerEditors
    {
        private static Dictionary<Type, object> _editorKeys;
        private static IEditor _shown;

        public static void Show(GameObject clicked)
        {
            if (_editorKeys == null) _editorKeys = FindEditors();
            for (var t = clicked.transform; t != null; t = t.parent)
            {
                foreach (var control in t.GetComponents<Control>())
                {
                    object key;
                    if (!_editorKeys.TryGetValue(control.GetType(), out key)) continue;
                    _shown?.Destroy();
                    _shown = DependencyInjection.Container.ResolveKeyed<IEditor>(key);
                    _shown.Target = control;
                    _shown._3DpControl = control;
                    _shown.CreateInspectorGui().transform.SetParent(clicked.GetComponentInParent<Canvas>().transform, false);
                    Debug.Log("editor " + _shown.BarTitle + " for " + control.name);
                    return;
                }
            }
        }

        /// <summary>The edited control type of each registered editor, with the editor's key.</summary>
        private static Dictionary<Type, object> FindEditors()
        {
            var keys = new Dictionary<Type, object>();
            foreach (var type in AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types))
            {
                var edits = (ControlEditorAttribute)Attribute.GetCustomAttribute(type, typeof(ControlEditorAttribute));
                var register = type.GetCustomAttributes(typeof(RegisterAttribute), false).Cast<RegisterAttribute>().FirstOrDefault(r => r.ServiceType == typeof(IEditor));
                if (edits != null && register != null) keys[edits.ControlType] = register.Key;
            }
            return keys;
        }

        private static IEnumerable<Type> Types(System.Reflection.Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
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
            DesignerEditors.Field("AssetBrowser", text => OnAssetBindEvent?.Invoke(text, 0, 0));
        }

        public void OpenAssetFilePicker(IAssetDescription description)
        {
            DesignerEditors.Field("AssetBrowser", text => OnAssetFileSelectedEvent?.Invoke(text));
        }
    }
}
