/*
 * Skins a play-progress bar: the background, fill, handle and cache fill each get an image sprite
 * through one shared define, then the selectable state sprites go on the target. The paths match
 * what PlayProgressCreator builds, including Fill Area/CacheFill.
 */
using System;
using MeldeLor.UI.Skin.Core;
using UnityEngine;

namespace MeldeLor.UI
{
    public class PlayProgressLocalSkin : ISkinSuite
    {
        public string DefaultIdentifier { get; set; }= "PlayProgress_@1x";
        public PlayProgressSkinDefine PlayProgressSkinDefine { get; set; }= new PlayProgressSkinDefine();

        public void Apply(GameObject target)
        {
            // A null target stops here before any lookup; each child path below must exist, since
            // Find returning null makes .gameObject throw.
            if (target == null)
            {
                throw new ArgumentException("target");
            }

            ImageSkinDefine skinDefine = new ImageSkinDefine();

            var suite = new ImageLocalSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                ImageSkinDefine = skinDefine
            };

            skinDefine.AssetName = PlayProgressSkinDefine.BackgroundNormal;
            suite.Apply(target.transform.Find("Background").gameObject);

            skinDefine.AssetName = PlayProgressSkinDefine.FillNormal;
            suite.Apply(target.transform.Find("Fill Area/Fill").gameObject);

            skinDefine.AssetName = PlayProgressSkinDefine.HandleNormal;
            suite.Apply(target.transform.Find("Handle Slide Area/Handle").gameObject);

            skinDefine.AssetName = PlayProgressSkinDefine.CacheNormal;
            suite.Apply(target.transform.Find("Fill Area/CacheFill").gameObject);

            var selectableSuite = new SelectableLocalSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                Highlight = PlayProgressSkinDefine.HandlePressed,
                Pressed = PlayProgressSkinDefine.HandlePressed,
                Disable = PlayProgressSkinDefine.HandleDisabled
            };
            selectableSuite.Apply(target);
        }
    }
}
