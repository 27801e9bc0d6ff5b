using System;
using MeldeLor.UI.Skin.Core;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI.TextEditor
{
    /// <summary>
    /// Skins the formatting toolbar's style buttons with the icons of the local set (Resources
    /// "GUIFactory/Controls/TextEditor/&lt;DefaultIdentifier&gt;/"); a tool without an icon in the set keeps its look.
    /// </summary>
    public class TextEditorLocalSkinSuite : ISkinSuite
    {
        public string DefaultIdentifier { get; set; } = "TextEditor_@1x";

        public string Bold { get; set; } = "图标_加粗_normal";

        public string Italic { get; set; } = "图标_斜体_normal";

        public void Apply(GameObject target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            SetIcon(target, "Top/Group/Bold/Button", Bold);
            SetIcon(target, "Top/Group/Italic/Button", Italic);
        }

        private void SetIcon(GameObject target, string path, string assetName)
        {
            var part = target.transform.Find(path);
            if (part == null || string.IsNullOrEmpty(assetName)) return;
            new TextEditorLocalSkinAssetLoader().Load(DefaultIdentifier, assetName, sprite =>
            {
                if (sprite != null) part.GetComponent<Image>().sprite = sprite;
            });
        }
    }
}
