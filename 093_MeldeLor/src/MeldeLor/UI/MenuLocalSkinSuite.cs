/*
 * Applies the menu's Normal sprite from the Menu_@1x package to the target's own image through an
 * ImageLocalSkinSuite; unlike MenuChildLocalSkinSuite it touches no child objects.
 */
using MeldeLor.UI.Skin.Core;
using UnityEngine;

namespace MeldeLor.UI
{
    public class MenuLocalSkinSuite : ISkinSuite
    {
        public string DefaultIdentifier { get; set; }= "Menu_@1x";
        public MenuSkinDefine MenuSkinDefine=new MenuSkinDefine();
        
        public void Apply(GameObject target)
        {
            ImageSkinDefine skinDefine = new ImageSkinDefine()
            {
                AssetName = MenuSkinDefine.Normal,
            };

            ImageLocalSkinSuite suite = new ImageLocalSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                ImageSkinDefine = skinDefine
            };
            suite.Apply(target);
        }
    }
}
