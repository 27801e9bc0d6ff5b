/*
 * Skins a radio control object by registering four skin suites on it and its children, all using
 * this suite's default identifier. The toggle's selectable gets the highlight, pressed and
 * disabled looks. The "Background" image gets the normal asset, "Background/Checkmark" gets the
 * selected asset and "Background/CheckmarkGary" gets the selected-disabled asset. The suite is
 * registered against RadioControl, so the target must have a UnityToggle and all three of these
 * children.
 */
using System.Resources;
using Autofac;
using MeldeLor.UI;
using UnityEngine;
using UICommon._3dpControl;
using UICommon._3dpControl.ControlTransition;
using UnityImage;
using UnityToggle;

namespace RadioControl
{
    [RegisterAttribute(typeof (SkinSuiteBase), typeof (RadioControl))]
    public class RadioSkinSuite : SkinSuiteBase
    {
        /// <summary>
        /// This value is copied into every child suite in OnApply, so all four parts resolve their
        /// skins against the same identifier.
        /// </summary>
        public override string DefaultIdentifier { get; set; } = "9c88bccf-7c0d-42e6-ab28-fdb57ea864a7";

        public RadioSkinDefine RadioSkinDefine { get; set; } = new RadioSkinDefine();

        protected override void OnApply(GameObject target)
        {
            // Without a UnityToggle on the target this is null, and reading ControlSelectable on
            // the next line throws.
            var unityToggle = target.GetComponent<UnityToggle.UnityToggle>();
            RegisterAsSkin(target, new SelectableSkinSuite(unityToggle.ControlSelectable)
            {
                DefaultIdentifier = DefaultIdentifier,
                Highlight = RadioSkinDefine.Highlight,
                Pressed = RadioSkinDefine.Pressed,
                Disable = RadioSkinDefine.Disable
            });
            // Transform.Find returns null for a missing child, so each of these paths must exist
            // under the target or accessing gameObject throws.
            RegisterAsSkin(target.transform.Find("Background").gameObject, new UnityImageSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                AssetName = RadioSkinDefine.Normal
            });
            RegisterAsSkin(target.transform.Find("Background/Checkmark").gameObject, new UnityImageSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                AssetName = RadioSkinDefine.Selected
            });
            RegisterAsSkin(target.transform.Find("Background/CheckmarkGary").gameObject, new UnityImageSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                AssetName = RadioSkinDefine.SelectedDisable
            });
        }
    }
}
