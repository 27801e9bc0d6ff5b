/*
 * Holds the string tags for the begin, ongoing and end phases of a shake interaction, in the same
 * manner as ScaleType.
 */
using UnityEngine;
using SRInputEventSystemLib;
using UnityEngine.EventSystems;
using Autofac;
using MinoLix.VLEventSystems;
using SRInputPerformanceLib;

namespace SRInputInteractiveLib
{
    public class ShakeStrType
    {
        public static readonly string BeginShake = "BeginShake";
        public static readonly string Shaking = "Shaking";
        public static readonly string EndShake = "EndShake";


    }
}
