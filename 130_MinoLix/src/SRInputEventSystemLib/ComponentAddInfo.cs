/*
 * Pairs an event component with an integer index that defaults to -1, the same default that
 * StartUpdate uses for its registration index.
 */
using Autofac;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using MinoLix.VLEventSystems;
using UnityEngine;


namespace SRInputEventSystemLib
{
    class ComponentAddInfo
    {
        public ISREventComponent component;
        public int nIndex = -1;
        public ComponentAddInfo(ISREventComponent component, int nIndex = -1)
        {
            this.component = component;
            this.nIndex = nIndex;
        }
    }
}
