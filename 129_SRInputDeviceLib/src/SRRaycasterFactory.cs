using System;
using UnityEngine;

namespace SRInputDeviceLib
{
	public class SRRaycasterFactory
	{
		/// <summary>
		/// Always adds a new component, so calling twice on one object stacks raycasters. Unknown
		/// modes return null and the destroy callback is dropped.
		/// </summary>
		public static ISRRaycaster createRay(SRRaycastMode rayType, GameObject obj, Action onDestroyCallback)
		{
			ISRRaycaster sRRaycaster;
			switch (rayType)
			{
			case SRRaycastMode.Raycaster3D:
				sRRaycaster = obj.AddComponent<SRPointer3DRaycaster>();
				break;
			case SRRaycastMode.RaycasterScreen:
				sRRaycaster = obj.AddComponent<SRPointerScreenRaycaster>();
				break;
			case SRRaycastMode.RaycasterRange:
				sRRaycaster = obj.AddComponent<SRPointRangeSpaceRaycaster>();
				break;
			case SRRaycastMode.RaycasterCollider:
				sRRaycaster = obj.AddComponent<SRPointColliderRaycaster>();
				break;
			default:
				return null;
			}
			if (sRRaycaster != null)
			{
				sRRaycaster.SetDestroyCallback(onDestroyCallback);
			}
			return sRRaycaster;
		}
	}
}
