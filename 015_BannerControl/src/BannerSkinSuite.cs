/*
 * Skins a banner's child objects. OnApply finds the thumbview's Lbtn and Rbtn buttons and the
 * Pagination object under the target, and registers a separate skin suite on each one. The two
 * buttons get UnityButton suites, each carrying this suite's DefaultIdentifier and per-state
 * sprites. The pagination gets a default PaginationSkinSuite. Registered for BannerControl.
 */
using Autofac;
using MeldeLor.UI;
using UICommon._3dpControl;
using UnityButton;
using UnityEngine;

namespace BannerControl
{
    [RegisterAttribute(typeof(SkinSuiteBase), typeof(BannerControl))]
    public class BannerSkinSuite : SkinSuiteBase
    {
        public override string DefaultIdentifier { get; set; } = "112840e6-0eba-4f68-806b-c51edfeacada";

        public BannerSkinDefine BannerSkinDefine { get; set; } = new BannerSkinDefine();

        protected override void OnApply(GameObject target)
        {
            // Each path must exist under the target, or .gameObject throws NullReferenceException.
            var lbtn = target.transform.Find("ThumbView/Lbtn").gameObject;
            var rbtn = target.transform.Find("ThumbView/Rbtn").gameObject;
            var paginControl = target.transform.Find("Pagination").gameObject;
            ApplyRBtn(rbtn);
            ApplyLBtn(lbtn);
            ApplyPagin(paginControl);
        }

        private void ApplyRBtn(GameObject target)
        {
            var defineConfig = new BannerSkinDefine();
            // The right button gets the BannerNextview states, read from a newly built
            // BannerSkinDefine. The nested initializer sets members on the suite's existing
            // ButtonSkinDefine rather than replacing it.
            RegisterAsSkin(target, new UnityButtonSkinSuite() { DefaultIdentifier = DefaultIdentifier, ButtonSkinDefine = { Normal= defineConfig.BannerNextviewNormal, Pressed= defineConfig.BannerNextviewPressed,Disable=defineConfig.BannerNextviewDisable,Highlight= defineConfig.BannerNextviewHighlighted } });
        }

        private void ApplyLBtn(GameObject target)
        {
            var defineConfig = new BannerSkinDefine();
            // The left button gets the BannerPreview states in the same way.
            RegisterAsSkin(target, new UnityButtonSkinSuite() { DefaultIdentifier = DefaultIdentifier, ButtonSkinDefine = { Normal = defineConfig.BannerPreviewNormal, Pressed = defineConfig.BannerPreviewPressed,Disable= defineConfig.BannerPreviewDisable,Highlight= defineConfig.BannerPreviewHighlighted  } });
        }

        private void ApplyPagin(GameObject target)
        {
            RegisterAsSkin(target, new PaginationControl.PaginationSkinSuite());
        }
    }
}
