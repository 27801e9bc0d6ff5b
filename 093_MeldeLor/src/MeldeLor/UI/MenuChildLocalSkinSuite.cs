/*
 * Skins one menu child under fixed paths: the SelectedImage and Arrow sprites go onto
 * Button/SelectedImage and Button/ArrowImage through one ImageLocalSkinSuite whose define is
 * swapped between calls, and the four button state sprites go onto Button. MenuChild.AddChildMenu
 * applies it to each new child.
 */
using System.Runtime.CompilerServices;
using MeldeLor.UI.Skin.Core;
using UnityEngine;

namespace MeldeLor.UI
{
    public class MenuChildLocalSkinSuite : ISkinSuite
    {
        public string DefaultIdentifier { get; set; }= "Menu_@1x";
        public MenuSkinDefine MenuSkinDefine=new MenuSkinDefine();
        
        public void Apply(GameObject target)
        {
            ImageSkinDefine skinDefine = new ImageSkinDefine()
            {
                AssetName = MenuSkinDefine.SelectedImage,
            };

            ImageLocalSkinSuite suite = new ImageLocalSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                ImageSkinDefine = skinDefine
            };
            suite.Apply(target.transform.Find("Button/SelectedImage").gameObject);
            
            skinDefine = new ImageSkinDefine()
            {
                AssetName = MenuSkinDefine.Arrow,
            };

            // Swapping the define on the same suite keeps its DefaultIdentifier, so both image
            // sprites come from the same package.
            suite.ImageSkinDefine = skinDefine;
            suite.Apply(target.transform.Find("Button/ArrowImage").gameObject);
            
            var buttonSkinDefine = new ButtonSkinDefine()
            {
                Normal = MenuSkinDefine.ButtonNormal,
                Highlight = MenuSkinDefine.Highlight,
                Pressed = MenuSkinDefine.Pressed,
                Disable = MenuSkinDefine.Disable
            };

            var buttonSuite = new ButtonLocalSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                ButtonSkinDefine = buttonSkinDefine
            };
            buttonSuite.Apply(target.transform.Find("Button").gameObject);
        }
    }
}
