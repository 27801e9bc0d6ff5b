/*
 * Describes the play progress control for the control catalog. Type returns the ControlType
 * constant, which also keys the factory registration. The thumbnail texture is looked up by that
 * type on each read, and the tooltip and display name are fixed strings.
 */
using System;
using Common;
using UnityEngine;
using Autofac;

namespace PlayProgressControl
{
    [ControlCatalogAttribute(controlType = ControlCatalogAttribute.ControlType.Control, 
        Type = ControlCatalogAttribute.CatalogType.Unity)]
    [RegisterAttribute(typeof(IControlInfo), "PlayProgressControlInfo")]
    public class PlayProgressControlInfo:IControlInfo
    {
        public const string  ControlType="PlayProgressControl";

        public string Type
        {
            get {return ControlType;}
        }

        public string Thumbnail
        {
            get {return  "PlayProgress";}
        }

        public Texture2D ThumbnailTexture
        {
            get {return ResourceLoader.GetThumbnail(Type);}
        }

        public string Tooltip
        {
            get { return "播放条";}
        }

        public string ControlName
        {
            get {return "播放条";}
        }
    }
}
