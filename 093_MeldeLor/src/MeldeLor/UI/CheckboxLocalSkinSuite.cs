/*
 * Skins a checkbox in two passes. First it applies state sprites to the root selectable. Then it
 * gives one sprite each to the Background, Checkmark and CheckmarkGary images, all under the same
 * DefaultIdentifier.
 */
using MeldeLor.UI.Skin;
using MeldeLor.UI.Skin.Core;
using UnityEngine;

namespace MeldeLor.UI
{
    public class CheckboxLocalSkinSuite : ISkinSuite
    {
        public string DefaultIdentifier { get; set; } = "Checkbox_@1x";

        public CheckboxSkinDefine CheckboxSkinDefine { get; set; } = new CheckboxSkinDefine();

        public void Apply(GameObject target)
        {
            new SelectableLocalSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                Highlight = CheckboxSkinDefine.Highlight,
                Pressed = CheckboxSkinDefine.Pressed,
                Disable = CheckboxSkinDefine.Disable
            }.Apply(target);

            var imageDefine = new ImageSkinDefine();
            // One suite and one define object serve all three images, and the suite holds that
            // same define, so AssetName must be set right before each Apply.
            var imgSuite = new ImageLocalSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                ImageSkinDefine = imageDefine
            };
            imageDefine.AssetName = CheckboxSkinDefine.Normal;
            // Transform.Find returns null for a missing path, so each of these three children must
            // exist under the target.
            imgSuite.Apply(target.transform.Find("Background").gameObject);
            imageDefine.AssetName = CheckboxSkinDefine.Selected;
            imgSuite.Apply(target.transform.Find("Background/Checkmark").gameObject);
            imageDefine.AssetName = CheckboxSkinDefine.SelectedDisable;
            imgSuite.Apply(target.transform.Find("Background/CheckmarkGary").gameObject);
        }
    }
}
