using Autofac;
using UICommon._3dpControl;
using UnityEngine;

namespace TextControl
{
    /// <summary>
    /// The default skin: the background sprite from the control's skin pack, through the image part's own suite.
    /// </summary>
    [Register(typeof(SkinSuiteBase), typeof(TextControl))]
    public class TextControlSkinSuite : SkinSuiteBase
    {
        public override string DefaultIdentifier { get; set; } = "3c1f6a52-7d0e-4b8a-9f27-5e6d1b0c4a93";

        public string Background = "文本_背景_normal";

        protected override void OnApply(GameObject target)
        {
            var control = target.GetComponent<TextControl>();
            RegisterAsSkin(control.Image.gameObject, new UnityImage.UnityImageSkinSuite { DefaultIdentifier = DefaultIdentifier, AssetName = Background });
        }
    }
}
