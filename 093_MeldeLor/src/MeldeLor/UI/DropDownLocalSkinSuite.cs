/*
 * Skins a dropdown: the background sprite goes onto the target's own Image, the arrow and the
 * InputField child get their own skins, and, when the opened list's item template exists, its
 * background, checkmark and image are skinned before the selectable state sprites are set on the
 * target. One ImageSkinDefine is shared by one ImageLocalSkinSuite, so each AssetName must be set
 * right before the Apply that uses it.
 */
using System;
using MeldeLor.UI.Skin.Core;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class DropDownLocalSkinSuite : ISkinSuite
    {
        public string DefaultIdentifier { get; set; }= "dropdown_@1x";
        public DropDownSkinDefine DropDownSkinDefine { get; set; }= new DropDownSkinDefine();

        /// <summary>
        ///   <para>Replace the builtin display image of the dropdown under the specified gameobject.</para>
        /// </summary>
        /// <param name="target">Operation object.</param>
        public void Apply(GameObject target)
        {
            // The sprite arrives through a callback, and the Image lookup runs only when it is
            // called; the same sprite is also copied to ImageExtend.SourceImage when that
            // component is present, so both components show it.
            SkinSuiteUtility.Load(this.DefaultIdentifier, this.DropDownSkinDefine.Background, (Action<Sprite>) (sprite =>
                {
                    var image = target.GetComponent<Image>();
                    image.sprite = sprite;
                    var imageExtend= image.GetComponent<ImageExtend>();
                    if (imageExtend != null)
                    {
                        imageExtend.SourceImage = sprite;
                    }
                }));
            ImageSkinDefine skinDefine = new ImageSkinDefine();
            var imageSuite = new ImageLocalSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                ImageSkinDefine = skinDefine
            };

            skinDefine.AssetName = DropDownSkinDefine.DownLevelArrowNormal;
            // The Arrow and InputField children are required, since Find returns null for a
            // missing one and .gameObject then throws.
            imageSuite.Apply(target.transform.Find("Arrow").gameObject);
            //Input皮肤设置
            var inputFieldLocalSkins = new InputFieldLocalSkins();
            inputFieldLocalSkins.Apply(target.transform.Find("InputField").gameObject);
            
            Transform template = target.transform.Find("Template/Viewport/Content/ItemTemplate");
            // Without the item template the method returns here, so neither the item skins nor the
            // selectable states below are applied.
            if (template == null) return;
            //打开的菜单皮肤设置
            skinDefine.AssetName = DropDownSkinDefine.SelectAreaNormal;
            imageSuite.Apply(template.Find("Item Background").gameObject);
            // The checkmark alone uses the smaller select-area asset; background and image share
            // SelectAreaNormal.
            skinDefine.AssetName = DropDownSkinDefine.SelectAreaNormal_SMAL;
            imageSuite.Apply(template.Find("Item Checkmark").gameObject);
            skinDefine.AssetName = DropDownSkinDefine.SelectAreaNormal;
            imageSuite.Apply(template.Find("Item Image").gameObject);
            
            //下拉菜单的皮肤
            var selectableSuite = new SelectableLocalSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                Highlight = DropDownSkinDefine.PanelBlockHightLight,
                Pressed = DropDownSkinDefine.PanelBlockPressed,
                Disable = DropDownSkinDefine.PanelBlockDisabled
            };
            selectableSuite.Apply(target);
        }
    }
}
