/*
 * Implements the PC cursor through Unity's Cursor and Input plus the Windows GetCursorPos and
 * SetCursorPos calls. Setting CursorLockMode to Locked records the desktop position and its offset
 * to Unity's mouse coordinates. CursorUpdate must run every frame because the lock only takes
 * effect on a later call. While locked, ScreenPointPosition is derived from the desktop position.
 */
using Autofac;
using SRInputDeviceLib;
using System.Runtime.InteropServices;
using UnityEngine;

namespace SRPCLib
{
	[Register(Singleton = false)]
	public class SRCursor : ISRCursor, IMinoLixPart
	{
		private struct POINT
		{
			public int x;

			public int y;
		}

		private CursorLockMode _cursorLockMode;

		private CursorLockMode _reallyLockMode;

		public Vector3 _cursorLockedPosition;

		private bool _blLockPos;

		private int POSX;

		private int POSY;

		private float OFFX;

		private float OFFY;

		public CursorLockMode CursorLockMode
		{
			get
			{
				return _reallyLockMode;
			}
			set
			{
				if (_cursorLockMode != value)
				{
					_cursorLockMode = value;
					if (value == CursorLockMode.Locked)
					{
						POINT lpPoint = new POINT
						{
							x = 0,
							y = 0
						};
						GetCursorPos(ref lpPoint);
						POSX = lpPoint.x;
						POSY = lpPoint.y;
						Vector3 mousePosition = Input.mousePosition;
						// As an example, take a desktop point of (500, 300) while Unity reports
						// (100, 400). That gives OFFX -400 and OFFY 700, so a later desktop point
						// (510, 290) maps to (110, 410).
						OFFX = mousePosition.x - lpPoint.x;
						OFFY = mousePosition.y + lpPoint.y;
					}
					else
					{
						// Leaving Locked mode applies at once and cancels a pending re-pin.
						_reallyLockMode = _cursorLockMode;
						_blLockPos = false;
					}
				}
			}
		}

		public bool CursorVisible
		{
			get
			{
				return Cursor.visible;
			}
			set
			{
				Cursor.visible = value;
			}
		}

		public Vector3 LockedPosition => _cursorLockedPosition;

		public Vector3 ScreenPointPosition
		{
			get
			{
				Vector3 mousePosition = Input.mousePosition;
				if (_reallyLockMode == CursorLockMode.Locked)
				{
					POINT lpPoint = new POINT
					{
						x = 0,
						y = 0
					};
					GetCursorPos(ref lpPoint);
					// GetCursorPos gives desktop pixels with y growing downward; the offsets captured
					// at lock time map it to window pixels growing upward like Input.mousePosition.
					mousePosition = new Vector3(lpPoint.x + OFFX, OFFY - lpPoint.y, 0f);
				}
				return mousePosition;
			}
		}

		public Vector2 CompositionCursorPos
		{
			get
			{
				return Input.compositionCursorPos;
			}
			set
			{
				Input.compositionCursorPos = value;
			}
		}

		[DllImport("user32.dll")]
		private static extern bool GetCursorPos(ref POINT point);

		[DllImport("user32.dll")]
		private static extern int SetCursorPos(int x, int y);

		public void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
			Cursor.SetCursor(texture, hotspot, cursorMode);
		}

		public void CursorUpdate()
		{
			// From the second call after locking, each call moves the desktop cursor back to the
			// recorded point and refreshes LockedPosition, so the pointer cannot drift while
			// locked.
			if (_blLockPos)
			{
				SetCursorPos(POSX, POSY);
				_cursorLockedPosition = ScreenPointPosition;
				_reallyLockMode = _cursorLockMode;
				_blLockPos = false;
			}
			if (_cursorLockMode == CursorLockMode.Locked)
			{
				_blLockPos = true;
			}
		}
	}
}
