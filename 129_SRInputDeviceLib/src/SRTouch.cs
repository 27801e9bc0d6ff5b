/*
 * Tracks one finger across frames as a small state machine over FingerPhase, turning raw phase
 * reports into a consistent down/up sequence and raising OnDown or OnUp on each change. The
 * Unity-style properties such as position and deltaPosition are filled in from outside first. Then
 * Update is called with the new phase, and PostUpdate is called once to raise events by comparing
 * down with its value at the previous PostUpdate.
 */
using UnityEngine;

namespace SRInputDeviceLib
{
public class SRTouch  {
	private FingerPhase Finglephase ;
    public FingerPhase Phase { get { return Finglephase; } }

	private bool down ;
    public bool IsDown { get { return down; } }

	private bool wasDown ;
    public bool WasDown { get { return wasDown; } }

	private float startTime ;
    public float StarTime { get { return startTime; } }

	private Vector2 startPos = Vector2.zero;
    public Vector2 StartPosition { get { return startPos; } }

	private Vector2 prevPos  = Vector2.zero ;
    public Vector2 PreviousPosition { get { return prevPos;} }

	private float distFromStart;
    public float DistanceFromStart { get { return distFromStart; } }

	public delegate void FingerEventDelegate(SRTouch finger);
	public event FingerEventDelegate OnDown, OnUp;

    //from unity3d
    public float altitudeAngle { get; set; }
    public float azimuthAngle { get; set; }
    public Vector2 deltaPosition { get; set; }
    public float deltaTime{ get; set; }
    public int fingerId{ get; set; }
    public float maximumPossiblePressure{ get; set; }
    public SRTouchPhase phase { get; set; }
    public Vector2 position{ get; set; }
    public float pressure { get; set; }
    public float radius{ get; set; }
    public float radiusVariance{ get; set; }
    public Vector2 rawPosition{ get; set; }
    public int tapCount { get; set; }
    public SRTouchType type { get; set; }


	public SRTouch ( ) {
		// Until fingerId is assigned, ToString yields "Finger-1".
		fingerId = -1 ;	
	}

	public override string ToString ( ) {
		return "Finger" + fingerId ;
	}

	/// <summary>
	/// Out-of-order phases are normalised. A Cancelled that arrives before Ended becomes an Ended,
	/// and a Moved or Stationary while up first produces a Began. A second Began while down, or an
	/// Ended while up, is dropped. Each redirected call returns afterwards, so the reported phase
	/// itself is not stored on that call.
	/// </summary>
	public void Update ( FingerPhase newPhase, Vector2 newPos = new Vector2()  ) {
			
		if (Finglephase != newPhase) {

			if (newPhase == FingerPhase.Cancelled && Finglephase != FingerPhase.Ended) {
				Update (FingerPhase.Ended, PreviousPosition);
				return;
			}
			
			if (!down) {
				if (newPhase == FingerPhase.Moved || newPhase == FingerPhase.Stationary) {
					Update (FingerPhase.Began, position);
					return;
				}
			}
			
			if ((down && newPhase == FingerPhase.Began) || (!down && newPhase == FingerPhase.Ended)) {
					return;
			}
			
		} else {
			if (newPhase == FingerPhase.Began || newPhase == FingerPhase.Ended) {
					return;
			}
		}
		
		if (newPhase != FingerPhase.Cancelled) {
			
			if (newPhase == FingerPhase.Ended) {
				down = false;
			} else {
				if (newPhase == FingerPhase.Began) {
					down = true;
					startPos = position;
					prevPos = position;
					startTime = Time.unscaledTime;
				}
				
				// Previous position comes from the current delta; for example, position (100,50)
				// with deltaPosition (4,-2) gives (96,52). This replaces the value set just above
				// on Began.
				prevPos = position - deltaPosition;
				distFromStart = Vector3.Distance ( startPos, position );
			}
		}
		
		Finglephase = newPhase ;
	}

	/// <summary>
	/// Raises at most one event per call, and only when down changed since the last PostUpdate, so
	/// it belongs after Update once per frame.
	/// </summary>
	public void PostUpdate ( ) {
		if (wasDown != down) {
				if (down) {
					if (OnDown != null) {
							OnDown (this);
					}
				} else {
					if (OnUp != null) {
						OnUp (this);
					}
				}
		}
		wasDown = down;	
	}
}
}
