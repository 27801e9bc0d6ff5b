/*
 * Supplies the default skin of a select list control. When applied to a target, it reads the
 * SelectListControl's template icon asset and registers the checkbox and radio sprites on it by
 * property name. It then registers an image skin for the "Background" child and a toggle skin for
 * the "Template" child. All assets are named through SelectListSkinSuiteDefine and taken from the
 * pack given by DefaultIdentifier.
 */
using Autofac;
using UICommon._3dpControl;
using UnityEngine;
using UnityImage;
using NAssetsDatabase;
using Common.Resource;
using MeldeLor.UI;

namespace SelectListControl
{
    [Register(typeof(SkinSuiteBase), typeof(SelectListControl))]
    public class SelectListSkinSuite : SkinSuiteBase
    {
        public override string DefaultIdentifier { get; set; } = "fc3ac5e5-0635-4669-a025-8a31cc8dd94a";


        protected override void OnApply(GameObject target)
        {

            // The target needs an awoken SelectListControl, since TemplateControl is only set in
            // its OnAwake.
            var selectListControl = target.GetComponent<SelectListControl>();

            var define = new SelectListSkinSuiteDefine();
            // These strings must match the property names AssetCheckbox and AssetRadio on
            // SelectListIconAsset, so renaming those properties breaks this registration.
            RegisterAsSkin(selectListControl.TemplateControl.ItemIconAsset, "AssetCheckbox",
                new AssetSprite()
                {
                    PackIdentifier = DefaultIdentifier,
                    Asset = define.CheckboxSelect,
                    Category = Category.Embeded
                });

            RegisterAsSkin(selectListControl.TemplateControl.ItemIconAsset, "AssetRadio",
                new AssetSprite()
                {
                    PackIdentifier = DefaultIdentifier,
                    Asset = define.RadioSelect,
                    Category = Category.Embeded
                });

            var image=target.transform.Find("Background").gameObject;
            RegisterAsSkin(image, new UnityImage.UnityImageSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                AssetName = define.Background
            });
           
            var toggle = target.transform.Find("Template").gameObject;
            // The pressed state reuses the highlight asset, and the disabled state gets an empty
            // asset name.
            RegisterAsSkin(toggle, new UnityToggle.UnityToggleSkin()
            {
                DefaultIdentifier = DefaultIdentifier,
                Highlight = define.Highlight,
                Pressed = define.Highlight,
                Disable = string.Empty
            });
        }
    }
}
