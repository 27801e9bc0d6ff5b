/*
 * Applies the default spin skin to a mounted control. The ImageControl on its Image child gets a
 * sprite sequence taken from the asset pack named by DefaultIdentifier.
 */
using System;
using UnityEngine;
using UICommon._3dpControl;
using ImageControl;
using Autofac;
using NAssetsDatabase;

namespace SpinControl
{
    /// <summary>
    /// Spin control skin suite
    /// </summary>
    [RegisterAttribute(typeof(SkinSuiteBase), typeof(SpinControl))]
    public class SpinControlSkinSuite : SkinSuiteBase
    {
        public override string DefaultIdentifier { get; set; } = "afb14438-3f54-4fd5-8756-c0a439a0bfe8";

        protected override void OnApply(GameObject target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            // The target must have a child named "Image" that carries an ImageControl component.
            var image = target.transform.Find("Image").GetComponent<ImageControl.ImageControl>();
            image.SquenceSprites = new AssetGroupSprite()
            {
                PackIdentifier = DefaultIdentifier,
                Category = NAssetsDatabase.Category.UISoutce
            };

        }
    }
}
