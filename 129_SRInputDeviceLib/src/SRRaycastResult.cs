/*
 * Wraps one EventSystems RaycastResult together with two public boolean flags.
 */
using UnityEngine.EventSystems;

namespace SRInputDeviceLib
{
	public class SRRaycastResult
	{
		public RaycastResult raycastResult;

		public bool IsNonModalObject;

		public bool IsModalFrontObject;
	}
}
