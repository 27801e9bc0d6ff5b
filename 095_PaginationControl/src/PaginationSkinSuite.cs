/*
 * Skins a pagination control by turning its PaginationSkinDefine into two button skin suites and
 * registering each on one arrow button. The previous-button states go to the left button and the
 * next-button states to the right, both found through PaginationUtils. Each child suite inherits
 * this suite's DefaultIdentifier.
 */
using Autofac;
using ButtonControl;
using MeldeLor.UI;
using UnityEngine;
using UICommon._3dpControl;

namespace PaginationControl {

    [Register(typeof(SkinSuiteBase), typeof(PaginationControl))]
    public class PaginationSkinSuite : SkinSuiteBase {
        public override string DefaultIdentifier { get; set; } = "62356764-8ac2-4cbe-aa74-a76709c6fc02";
        public PaginationSkinDefine PaginationSkinDefine = new PaginationSkinDefine();
        protected override void OnApply(GameObject target) {
            // Each define's Disabled, Highlighted, Normal and Pressed entries fill the button
            // define's Disable, Highlight, Normal and Pressed states.
            RegisterAsSkin(PaginationUtils.GetLeftBtn(target), new ButtonSkinSuite() {
                DefaultIdentifier = DefaultIdentifier,
                ButtonSkinDefine = new ButtonSkinDefine() {
                    Disable = PaginationSkinDefine.PreBtnDisabled,
                    Highlight = PaginationSkinDefine.PreBtnHighlighted,
                    Normal = PaginationSkinDefine.PreBtnNormal,
                    Pressed = PaginationSkinDefine.PreBtnPressed
                }
            });
            RegisterAsSkin(PaginationUtils.GetRightBtn(target), new ButtonSkinSuite() {
                DefaultIdentifier = DefaultIdentifier,
                ButtonSkinDefine = new ButtonSkinDefine() {
                    Disable = PaginationSkinDefine.NxtBtnDisabled,
                    Highlight = PaginationSkinDefine.NxtBtnHighlighted,
                    Normal = PaginationSkinDefine.NxtBtnNormal,
                    Pressed = PaginationSkinDefine.NxtBtnPressed
                }
            });
        }
    }
}
