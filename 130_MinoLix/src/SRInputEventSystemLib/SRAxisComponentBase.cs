/*
 * Shared base for the axis components: Init starts updates after base setup, isDrag carries touch
 * events into the next update, and StringToKeyCode maps config names to keys.
 */
using System;
using UnityEngine;
using Autofac;
using LitJson;
using SRInputDeviceLib;

namespace SRInputEventSystemLib
{
    public class SRAxisComponentBase : SREventComponent
    {
        protected bool isDrag;

        public override void Init()
        {
            base.Init();
            StartUpdate(-1);
        }

        /// <summary>
        /// Matching is case-insensitive. Null, empty or unparsable names give 0.
        /// </summary>
        protected VLKeyCode StringToKeyCode(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return 0;
            }
            try
            {
                return (VLKeyCode)Enum.Parse(typeof(VLKeyCode), key, true);
            }
            catch
            {
                return 0;
            }
        }
    }
}
