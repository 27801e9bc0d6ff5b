/*
 * Skins a radio: the selectable state sprites from the Radio_@1x package go on the target, then
 * one shared image define is pointed in turn at the background, the checkmark and the disabled
 * checkmark before each Apply.
 */
using MeldeLor.UI.Skin.Core;
using UnityEngine;

namespace MeldeLor.UI
{
    public class RadioLocalSkinSuite : ISkinSuite
    {
        public string DefaultIdentifier { get; set; } = "Radio_@1x";
        public RadioSkinDefine RadioSkinDefine = new RadioSkinDefine();
        public void Apply(GameObject target)
        {
            //按钮设置
            SelectableLocalSkinSuite selectableLocalSkin = new SelectableLocalSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                Highlight = RadioSkinDefine.Highlight,
                Pressed = RadioSkinDefine.Pressed,
                Disable = RadioSkinDefine.Disable
            };
            selectableLocalSkin.Apply(target);
            //选中图标设置
            ImageSkinDefine skinDefine = new ImageSkinDefine();
            var suite = new ImageLocalSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                ImageSkinDefine = skinDefine
            };
            //背景
            skinDefine.AssetName = RadioSkinDefine.Normal;
            suite.Apply(target.transform.Find("Background").gameObject);
            //选中后
            skinDefine.AssetName = RadioSkinDefine.Selected;
            suite.Apply(target.transform.Find("Background/Checkmark").gameObject);
            //禁用后选中
            skinDefine.AssetName = RadioSkinDefine.SelectedDisable;
            // Background/CheckmarkGary must exist under the target, as Background and
            // Background/Checkmark must, or .gameObject on the null lookup throws.
            suite.Apply(target.transform.Find("Background/CheckmarkGary").gameObject);
        }
    }
}
