/*
 * Skins a volume control's images from the asset names in VolumeSkinDefine. It finds the progress
 * bar and the icon by name and applies an image to each part by child path. Each asset is applied
 * through one image suite that shares a single ImageSkinDefine. A selectable suite gives the
 * progress bar its disabled-state asset.
 */
using System;
using MeldeLor.UI.Skin.Core;
using UnityEngine;

namespace MeldeLor.UI
{
    public class VolumeLocalSkin : ISkinSuite
    {
        public string DefaultIdentifier { get; set; } = "Volume_@1x";

        public VolumeSkinDefine VolumeSkinDefine = new VolumeSkinDefine();

        public void Apply(GameObject target)
        {
            if (target == null)
            {
                // A null target is rejected before any child lookup.
                throw new ArgumentException("target");
            }

            Transform progressbar = target.transform.Find(VolumeDefine.ProgressBarName);

            ImageSkinDefine define = new ImageSkinDefine();
            // The suite holds this same define object, so each change to define.AssetName below
            // decides which asset the next Apply uses. The order of each assignment and its Apply
            // call must be kept.
            ImageLocalSkinSuite suite = new ImageLocalSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                ImageSkinDefine = define
            };

            define.AssetName = VolumeSkinDefine.BackgroundNormal;
            suite.Apply(progressbar.Find("Background").gameObject);

            define.AssetName = VolumeSkinDefine.FillNormal;
            suite.Apply(progressbar.Find("Fill Area/Fill").gameObject);

            define.AssetName = VolumeSkinDefine.HandleNormal;
            suite.Apply(progressbar.Find("Handle Slide Area/Handle").gameObject);

            SelectableLocalSkinSuite selectable = new SelectableLocalSkinSuite() { DefaultIdentifier = DefaultIdentifier, Disable = VolumeSkinDefine.HandleDisabled };
            selectable.Apply(progressbar.gameObject);

            Transform icon = target.transform.Find(VolumeDefine.IconName);
            define.AssetName = VolumeSkinDefine.MuteNormal;
            // The icon's Background gets the mute asset and its Checkmark the play asset, the two
            // graphics that VolumeControl shows alternately.
            suite.Apply(icon.Find("Background").gameObject);
            define.AssetName = VolumeSkinDefine.PlayNormal;
            suite.Apply(icon.Find("Background/Checkmark").gameObject);
        }
    }
}
