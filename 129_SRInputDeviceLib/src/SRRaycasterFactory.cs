/*
 * Maps a raycast mode to a raycaster component, adds it to the given GameObject, and gives it the
 * destroy callback. Several modes share one implementation. Most pointer and ray modes use the 3D
 * pointer raycaster, screen modes use the screen raycaster, and range modes use the range
 * raycaster.
 */
using System;
using UnityEngine;

namespace SRInputDeviceLib
{
	public class SRRaycasterFactory
	{
		public static ISRRaycaster createRay(SRRaycastMode rayType, GameObject obj, Action onDestroyCallback)
		{
			ISRRaycaster sRRaycaster;
			switch (rayType)
			{
			case SRRaycastMode.Raycaster3D:
			case SRRaycastMode.MODE3D_RAY:
			case SRRaycastMode.COLLIDER:
			case SRRaycastMode.UGUI:
			case SRRaycastMode.Single:
			case SRRaycastMode.Normal:
			case SRRaycastMode.Laser:
			case SRRaycastMode.SRRaycastMode_UI:
			case SRRaycastMode.SRRaycastMode_Game3D:
			case SRRaycastMode.RAYCAST_POINT:
			case SRRaycastMode.RAYCAST_CONTROLLER:
			case SRRaycastMode.SRNormal:
			case SRRaycastMode.SRParabolaRaycaster:
			case SRRaycastMode.Pointer:
			case SRRaycastMode.Manual:
				sRRaycaster = obj.AddComponent<SRPointer3DRaycaster>();
				break;
			case SRRaycastMode.RaycasterScreen:
			case SRRaycastMode.MODE3D:
			case SRRaycastMode.MODE2D_SCREENPOS:
			case SRRaycastMode.Doublestrike2D:
			case SRRaycastMode.AfterInput: // 130's touch fingers: a ray through each finger's screen point
				sRRaycaster = obj.AddComponent<SRPointerScreenRaycaster>();
				break;
			case SRRaycastMode.RaycasterRange:
			case SRRaycastMode.VisionRange:
				sRRaycaster = obj.AddComponent<SRPointRangeSpaceRaycaster>();
				break;
			// Only RaycasterCollider uses the collider raycaster.
			case SRRaycastMode.RaycasterCollider:
				sRRaycaster = obj.AddComponent<SRPointColliderRaycaster>();
				break;
			// Unlisted modes add nothing and return null, so the callback is not registered.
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
