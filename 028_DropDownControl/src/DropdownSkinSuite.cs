/*
 * Skins a dropdown when it is applied to a target. The target's DropDownControl gets selectable
 * transition skins from the panel-block states, a background image skin on the root, and an image
 * skin on the arrow child. All three sub-suites share this suite's DefaultIdentifier, and their
 * asset names come from DropDownSkinDefine.
 */
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using UICommon._3dpControl;
using UICommon._3dpControl.ControlTransition;
using UnityEngine;
using UnityImage;
using Dropdown = MeldeLor.UI.UnityDropDown;

namespace DropDownControl
{
    [Autofac.Register(typeof(SkinSuiteBase), typeof(DropDownControl))]
    public class DropdownSkinSuite : SkinSuiteBase
    {
        /// <summary>
        /// This fixed identifier string is copied into each sub-suite registered in OnApply.
        /// </summary>
        public override string DefaultIdentifier { get; set; } = "2ca618e2-c055-49a5-8721-3d94618685bb";
        public DropDownSkinDefine DropDownSkinDefine = new DropDownSkinDefine();
        protected override void OnApply(GameObject target)
        {
            // The target must carry a DropDownControl mounted by DropDownFactory. Otherwise
            // dropDownCtrl or ArrowImageControl is null and the registrations below throw.
            var dropDownCtrl = target.GetComponent<DropDownControl>();

            // Uses the ControlSelectable built in DropDownControl.OnAwake, so OnApply needs Awake
            // to have run.
            RegisterAsSkin(target, new SelectableSkinSuite(dropDownCtrl.ControlSelectable)
            {
                DefaultIdentifier = DefaultIdentifier,
                Highlight = DropDownSkinDefine.PanelBlockHightLight,
                Pressed = DropDownSkinDefine.PanelBlockPressed,
                Disable = DropDownSkinDefine.PanelBlockDisabled
            });

            //背景皮肤 (两种模式,一种是为图片赋值,一种是使用资产数据库)
            RegisterAsSkin(dropDownCtrl.gameObject, new UnityImageSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                AssetName = DropDownSkinDefine.Background,
            });

            //二级箭头图片 			
            RegisterAsSkin(dropDownCtrl.ArrowImageControl.gameObject, new UnityImageSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                AssetName = DropDownSkinDefine.DownLevelArrowNormal,
            });

        }
    }
}
