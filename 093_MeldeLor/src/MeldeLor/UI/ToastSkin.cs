/*
 * Gives the Toast on the target its background sprite, taking the asset name from a new
 * ToastSkinDefine each time. The target must carry a Toast component, or reading its gameObject
 * throws.
 */
using MeldeLor.UI.Skin.Core;
using UnityEngine;

namespace MeldeLor.UI
{
    public class ToastLocalSkin : ISkinSuite
    {
        public string DefaultIdentifier { get; set; } = "Toast_@1x";

        public void Apply(GameObject target)
        {
            var skinDefine = new ToastSkinDefine();
            var isd = new ImageSkinDefine();

            var imageSkin = new ImageLocalSkinSuite();
            var panel = target.GetComponent<Toast>();

            imageSkin.DefaultIdentifier = DefaultIdentifier;
            imageSkin.ImageSkinDefine = isd;

            isd.AssetName = skinDefine.Background;
            imageSkin.Apply(panel.gameObject);
        }
    }

    public class ToastSkinDefine
    {
        public string Background = "吐司提示_面板_底板";
    }
}
