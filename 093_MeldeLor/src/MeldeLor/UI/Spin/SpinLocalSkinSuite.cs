/*
 * Skins a spin indicator: it loads sprites under DefaultIdentifier through SkinSuiteUtility and
 * hands them to the ImageExtend on the target's "Image" child as its frame animation list.
 */
using System;
using MeldeLor.UI.Skin.Core;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI.Spin {
    public class SpinLocalSkinSuite : ISkinSuite {
        public string DefaultIdentifier { get; set; } = "Spin_@1x";
        
        public void Apply(GameObject target) {
            if (target == null) {
                throw new ArgumentNullException("target");
            }
            // The target is looked up inside the callback, so the "Image" child and its
            // ImageExtend must exist by the time SkinSuiteUtility invokes it.
            SkinSuiteUtility.Load(DefaultIdentifier, sprite => {
                var imTf = target.transform.Find("Image");
                var imageExt = imTf.GetComponent<ImageExtend>();
                imageExt.FrameAnimSpritesList = sprite;
            });
         
        }
    }
}
