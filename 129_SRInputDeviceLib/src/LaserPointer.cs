/*
 * Each frame, casts a physics ray from the parent's position along this object's forward axis,
 * sets the line length, and moves the hand's cursor to the hit point. Start picks the left or
 * right gamepad by IsLeft. The cursor arrives through a callback, so it can still be null in early
 * frames, and the null checks cover that.
 */
using SRInputDeviceLib;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class LaserPointer : MonoBehaviour
{
	private LineRenderer line;

	private RaycastHit hit;

	private GameObject _cursor;

	private GameObject _gamepad;

	public bool IsLeft;

	private void Start()
	{
		line = GetComponent<LineRenderer>();
		if (IsLeft)
		{
			SRVLInputManager.GetGamePad(SRHandleIndex.Left)?.GetCursor(delegate(GameObject cursor)
			{
				_cursor = cursor;
			});
			_gamepad = SRVLInputManager.GetGamePad(SRHandleIndex.Left)?.gameobject;
		}
		else
		{
			SRVLInputManager.GetGamePad(SRHandleIndex.Right)?.GetCursor(delegate(GameObject cursor)
			{
				_cursor = cursor;
			});
			_gamepad = SRVLInputManager.GetGamePad(SRHandleIndex.Right)?.gameobject;
		}
	}

	private void Update()
	{
		Vector3 origin = (base.transform.parent != null) ? base.transform.parent.position : Vector3.zero;
		if (Physics.Raycast(origin, base.transform.forward, out hit))
		{
			// The hit distance is split 10% and 90%: a hit at 10 units puts this object 1 unit out
			// and the line end 9 units along forward.
			base.transform.localPosition = new Vector3(0f, 0f, hit.distance * 0.1f);
			line.SetPosition(1, Vector3.forward * hit.distance * 0.9f);
			if (_cursor != null)
			{
				_cursor.transform.position = hit.point;
			}
		}
		else
		{
			base.transform.localPosition = new Vector3(0f, 0f, 1f);
			line.SetPosition(1, Vector3.forward * 100f);
			if (_cursor != null)
			{
				_cursor.transform.position = _gamepad.transform.forward.normalized * 90f;
			}
		}
	}
}
