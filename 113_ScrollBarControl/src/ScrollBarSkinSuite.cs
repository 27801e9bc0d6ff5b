/*
 * Skins a scrollbar by registering sub-suites on its parts when applied to a target. The
 * selectable states go through the control's ControlSelectable. The root image takes the
 * background, the handle takes the handle asset, and each arrow button's image and inner arrow
 * image take the matching left or right arrow asset. Each sub-suite receives this suite's
 * DefaultIdentifier.
 */
using Autofac;
using MeldeLor.UI;
using UICommon._3dpControl;
using UICommon._3dpControl.ControlTransition;
using UnityEngine;
using UnityImage;

namespace ScrollBarControl
{
    /// <summary>
    /// 滚动条的换肤组件
    /// </summary>
    [Register(typeof(SkinSuiteBase), typeof(ScrollBarControl))]
    public class ScrollBarSkinSuite : SkinSuiteBase
    {
        /// <summary>
        /// This fixed identifier is copied into every sub-suite that OnApply registers.
        /// </summary>
        public override string DefaultIdentifier { get; set; } = "78795480-ca71-431e-9b9e-0296eb0dbb3d";
        /// <summary>
        /// Supplies the asset names and selectable-state skins that OnApply hands to the
        /// sub-suites.
        /// </summary>
        public ScrollbarSkinDefine ScrollbarSkinDefine { get; set; } = new ScrollbarSkinDefine();
        protected override void OnApply(GameObject target)
        {
            // The target must carry a ScrollBarControl that has run OnAwake; otherwise
            // ControlSelectable is still null.
            ScrollBarControl scrollbarskin=target.GetComponent<ScrollBarControl>();
            RegisterAsSkin(scrollbarskin.gameObject, new SelectableSkinSuite(scrollbarskin.ControlSelectable)
            {
                DefaultIdentifier = DefaultIdentifier,
                Highlight = ScrollbarSkinDefine.PanelBlockHightLight,
                Pressed = ScrollbarSkinDefine.PanelBlockPressed,
                Disable=ScrollbarSkinDefine.PanelBlockDisabled
            });
            // The image on the target itself is the scrollbar background, matching where
            // ScrollBarControl finds BgImageControl.
            UnityImage.UnityImage controlskimage= target.GetComponent<UnityImage.UnityImage>();
            //滚动条背景
            RegisterAsSkin(controlskimage.gameObject, new UnityImageSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                AssetName=ScrollbarSkinDefine.Background

            });
            // This uses the same handle path that ScrollBarFactory.Mount and GetBtnRefrence use.
            UnityImage.UnityImage controlhandleimage = target.transform.Find("Sliding Area/Handle").GetComponent<UnityImage.UnityImage>();
            //滚动条滑块背景
            RegisterAsSkin(controlhandleimage.gameObject, new UnityImageSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                AssetName = ScrollbarSkinDefine.Handle
            });
            UnityButton.UnityButton controlupbtn = target.transform.Find("up").GetComponent<UnityButton.UnityButton>();
            var controllefttimg = controlupbtn.transform.Find("LeftImage").gameObject;
            // The up button's own image and its LeftImage child both get LeftLevelArrowNormal.
            RegisterAsSkin(controlupbtn.ImageControl.gameObject, new UnityImageSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                AssetName= ScrollbarSkinDefine.LeftLevelArrowNormal
            });
            RegisterAsSkin(controllefttimg, new UnityImageSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                AssetName = ScrollbarSkinDefine.LeftLevelArrowNormal
            });
            
            UnityButton.UnityButton controldownbtn= target.transform.Find("down").GetComponent<UnityButton.UnityButton>();

            var controlrighttimg= controldownbtn.transform.Find("RightImage").gameObject;
            // The down side repeats the up side: the button image and RightImage both get
            // RightLevelArrowNormal.
            RegisterAsSkin(controldownbtn.ImageControl.gameObject, new UnityImageSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                AssetName = ScrollbarSkinDefine.RightLevelArrowNormal
            });
            RegisterAsSkin(controlrighttimg, new UnityImageSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                AssetName = ScrollbarSkinDefine.RightLevelArrowNormal
            });




        }
    }
}
