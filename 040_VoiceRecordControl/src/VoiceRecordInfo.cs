/*
 * Describes the recording control to the control catalog: its type key, a thumbnail looked up by
 * that key, and a fixed display name used also as tooltip.
 */
using Autofac;
using Common;
using Common._3dpControl;
using UnityEngine;
using System;

namespace VoiceRecordControl
{
    [Register(typeof(IControlInfo), "VoiceRecordControl")]
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.MultiMeterial, controlType = ControlCatalogAttribute.ControlType.Example)]
    public class VoiceRecordInfo : IControlInfo
    {
        public const string ControlType = "VoiceRecordControl";

        public string Type
        {
            get { return ControlType; }
        }

        public Texture2D ThumbnailTexture
        {
            // The thumbnail is fetched again on every read; nothing is cached here.
            get { return ResourceLoader.GetThumbnail(Type); }
        }

        public string Tooltip
        {
            get { return "录音控件";  }
        }

        public string ControlName
        {
            get { return "录音控件"; }
        }
    }
}
