/*
 * Orbits a camera around a target model at a variable distance. Init recenters the model, derives
 * the distance range and zoom speed from the model's bounding size, and sets the start
 * orientation. Single-finger swipes and GestureRoation move the camera directly through
 * RotationByDelta, while swipe start and end toggle _isBeginMove so that LateUpdate's eased follow
 * and scroll zoom pause during a swipe. Pinch, scroll and GesturePinch change _distance within
 * _minDistance.._maxDistance and broadcast DISTANCECHANGE; SCROLLWHELLDISTANCE writes _distance
 * back, and RESTROTATION resets the orientation.
 */
using System;
using HDAvatarEditer;
using PlayerShellCommon.OperateControl;
using PlayerShellPlugin.Win32DllImport;
using UnityEngine;
using PlayerShellCommon.EasyTouchBundle;
using PlayerShellCommon.EventDispatcher;
using PlayerShellPlugin.Common.Log;

namespace PlayerShellPlugin.Scripts.Widget.ModelUIs
{
	public class CameraViewEasyTouch : MonoBehaviour, IOperateControlCamera
	{
		private Transform _target;  //旋转目标点
		private Vector3 _initAngle = new Vector3(30, 40, 0);     //相机的初始角度
		/// <summary>
		/// Target orientation the camera eases toward; the matching position is target.position +
		/// _moveQotation × (0, 0, −_distance).
		/// </summary>
		private Quaternion _moveQotation;     //旋转面板的坐标

		/// <summary>
		/// Pitch limits in degrees applied to _m_y.
		/// </summary>
		private float _yMinLimit = -50;
		private float _yMaxLimit = 50;

		private float _distance = 2.0f;
		private float _minDistance = 2.0f;
		private float _maxDistance = 10.0f;
		/// <summary>
		/// Distance change per unit of scroll axis, also scaling pinch zoom; Init sets it to half
		/// the initial distance.
		/// </summary>
		private float _mSpeed = 10.0f;


		private float _xSpeed = 0.1f;
		private float _ySpeed = 0.1f;
		/// <summary>
		/// Accumulated yaw (_m_x) and pitch (_m_y) in degrees that build _moveQotation.
		/// </summary>
		private float _m_x = 0f;
		private float _m_y = 0f;

		/// <summary>
		/// Lerp rate factor: swipes use deltaTime × 2, and LateUpdate uses half of that.
		/// </summary>
		private float _damping = 2.0f;
		private bool _isBeginMove = false;        //手指滑动时取消相机移动的平滑度
		private Transform _cameraTransform;
		private Camera _camera;

		private Vector3 _mousePosition;

		public void Init(Transform camera, Transform target)
		{
			EasyTouch.SetEnableTwist(false);
			EasyTouch.SetEnablePinch(true);
			EasyTouch.SetTwoFingerPickMethod(EasyTouch.TwoFingerPickMethod.Finger);
			_target = target;
			_cameraTransform = camera;
			_camera = camera.GetComponent<Camera>();

			_cameraTransform.position = Vector3.zero;
			_cameraTransform.rotation = Quaternion.identity;

			// Recenters the model's children on the target origin and returns the combined
			// renderer bounds used for sizing.
			Bounds boundsprocess = ToCenter(_target, true);

			float modelMaxSizeValue = Mathf.Max(boundsprocess.size.x, boundsprocess.size.y, boundsprocess.size.z);
			
			// Distance at which the largest bounds extent fits the view. Example: size 2 and FOV
			// 60 give 2 / tan(40°) ≈ 2.38, so min ≈ 0.48, max ≈ 4.77 and zoom speed ≈ 1.19. The
			// FOV and far clip plane are read from Camera.main, which need not be the camera
			// passed in.
			_distance =  modelMaxSizeValue/ Mathf.Tan(Camera.main.fieldOfView/1.5f * Mathf.Deg2Rad);
			_minDistance = _distance / 5f;
			_maxDistance = _distance * 2f;
			_mSpeed = _distance / 2f;
			
			// Extends the far clip plane by twice the computed distance.
			Camera.main.farClipPlane = Camera.main.farClipPlane + _distance *2;
			
			RestRotation();
			
			
			_distance = Mathf.Clamp(_distance, _minDistance, _maxDistance);
			
			// The start distance becomes the midpoint of the range (≈ 2.62 in the example above)
			// and is broadcast together with both limits under INITSCROLLDISTANCE.
			_distance = (_minDistance + _maxDistance) * 0.5f;
			EventDispatcher.TriggerEvent(MessageField.INITSCROLLDISTANCE,_distance,_minDistance,_maxDistance);	
			_isBeginMove = true;
		}
		

		/// <summary>
		/// Measures renderer bounds with the parent temporarily at the origin, with identity
		/// rotation and unit scale, then restores it. The seed center is the sum of renderer
		/// centers divided by the count of all Transforms in the hierarchy, parent included, and
		/// Encapsulate grows a zero-size box from that seed. With no renderers the result is a zero
		/// box at the origin. With ajustChild set, each direct child is shifted by the bounds
		/// center.
		/// </summary>
		private static Bounds ToCenter(Transform parent, bool ajustChild = false)
		{
			Vector3 pos = parent.position;
			Quaternion rot = parent.rotation;
			Vector3 scale = parent.localScale;
			parent.position = new Vector3(0, 0, 0);
			parent.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
			parent.localScale = new Vector3(1, 1, 1);
			
			Vector3 center = Vector3.zero;
			var rs = parent.GetComponentsInChildren<Renderer>();
			foreach (var r in rs)
				center += r.bounds.center;
			center /= parent.GetComponentsInChildren<Transform>().Length;
			
			Bounds bounds = new Bounds(center, Vector3.zero);
			foreach (var r in rs)
				bounds.Encapsulate(r.bounds);

			parent.position = pos;
			parent.rotation = rot;
			parent.localScale = scale;
			if (ajustChild)
			{
				foreach (Transform cp in parent)
				{
					cp.position = cp.position - bounds.center;
				}
			}
			return bounds;
		}

		
		
		private void OnEnable()
		{
			EasyTouch.On_SwipeStart += OnEasySwipeStart;
			EasyTouch.On_Swipe += OnRotationSwipe;
			EasyTouch.On_SwipeEnd += OnEasySwipeEnd;
			EasyTouch.On_TouchStart += OnTouchStart;
			EasyTouch.On_PinchIn += OnEasyPinchIn;
			EasyTouch.On_PinchOut += OnEasyPinchOut;
			EventDispatcher.AddEventListener<float>(MessageField.SCROLLWHELLDISTANCE,ScrollWhellDistance);
			EventDispatcher.AddEventListener(MessageField.RESTROTATION, RestRotation);
		}
		
		private void OnDisable()
		{
			EasyTouch.On_Swipe -= OnRotationSwipe;
			EasyTouch.On_SwipeStart -= OnEasySwipeStart;
			EasyTouch.On_SwipeEnd -= OnEasySwipeEnd;
			EasyTouch.On_TouchStart -= OnTouchStart;
			EasyTouch.On_PinchIn -= OnEasyPinchIn;
			EasyTouch.On_PinchOut -= OnEasyPinchOut;
			EventDispatcher.RemoveEventListener<float>(MessageField.SCROLLWHELLDISTANCE, ScrollWhellDistance);
			EventDispatcher.RemoveEventListener(MessageField.RESTROTATION, RestRotation);
		}

		/// <summary>
		/// A single-finger swipe turns off the LateUpdate follow so that RotationByDelta alone
		/// moves the camera; multi-touch gestures are left to the pinch handlers.
		/// </summary>
		private void OnEasySwipeStart(Gesture gesture)
		{
			if (gesture.touchCount >1)
			{
				return;
			}
			_isBeginMove = false;
		}
		
		private void OnRotationSwipe(Gesture gesture)
		{
			if (gesture.touchCount > 1)
			{
				return;
			}
			
			RotationByDelta(gesture.deltaPosition.y, gesture.deltaPosition.x);
		}

		/// <summary>
		/// The parameters are crossed: deltaX receives the vertical screen delta, which is
		/// subtracted from pitch, and deltaY the horizontal delta, which is added to yaw. Example:
		/// a 50 px rightward swipe adds 5 degrees of yaw. The camera moves one lerp step toward the
		/// new pose at once.
		/// </summary>
		private void RotationByDelta(float deltaX, float deltaY)
		{
			_m_x += deltaY * _xSpeed;
			_m_y -= deltaX * _ySpeed;

			_m_y = ClampAngle(_m_y, _yMinLimit, _yMaxLimit);
			_moveQotation = Quaternion.Euler(_m_y, _m_x, 0);
			Vector3 negDistance = new Vector3(0.0f, 0.0f, -_distance);
			Vector3 position = (_target == null ? Vector3.zero : _target.position) + _moveQotation * negDistance;
			_cameraTransform.rotation = Quaternion.Lerp(_cameraTransform.rotation, _moveQotation, Time.deltaTime * _damping);
			_cameraTransform.position = Vector3.Lerp(_cameraTransform.position, position, Time.deltaTime * _damping);
		}

		/// <summary>
		/// Wraps by at most one turn and then clamps; for example, 400 becomes 40 before the clamp
		/// to ±50.
		/// </summary>
		private float ClampAngle(float angle, float min, float max)
		{
			if (angle < -360)
				angle += 360;
			if (angle > 360)
				angle -= 360;
			return Mathf.Clamp(angle, min, max);
		}

		/// <summary>
		/// If this player window holds the Win32 mouse capture when a touch starts, the capture is
		/// released.
		/// </summary>
		private void OnTouchStart(Gesture gesture)
		{
			
			IntPtr captureHwnd = WindowDll.GetCapture();
			if (captureHwnd == GlobalValues.CurrentWindowHwnd)
			{
                WindowDll.ReleaseCapture();
			}
		}

		private void OnEasySwipeEnd(Gesture gesture)
		{
			if (gesture.touchCount >1)
			{
				return;
			}
			_isBeginMove = true;
		}
		
		/// <summary>
		/// Acts only on exactly two touches. Pinch in increases the distance and pinch out
		/// decreases it, each by deltaPinch × deltaTime × _mSpeed.
		/// </summary>
		private void OnEasyPinchIn(Gesture gesture)
		{
			if (gesture.touchCount != 2)
			{
				return;
			}
			
			_distance += gesture.deltaPinch * Time.deltaTime * _mSpeed;
			_distance = Mathf.Clamp(_distance, _minDistance, _maxDistance);
			EventDispatcher.TriggerEvent(MessageField.DISTANCECHANGE,_distance);
		}

		private void OnEasyPinchOut(Gesture gesture)
		{
			if (gesture.touchCount != 2)
			{
				return;
			}
			
			_distance -= gesture.deltaPinch * Time.deltaTime * _mSpeed;
			_distance = Mathf.Clamp(_distance, _minDistance, _maxDistance);
			EventDispatcher.TriggerEvent(MessageField.DISTANCECHANGE,_distance);
		}
		
		/// <summary>
		/// While _isBeginMove is set, eases toward _moveQotation and the orbit position at half the
		/// swipe rate. Scroll zoom applies only with the pointer inside the screen; with _mSpeed
		/// 1.19, a scroll of 0.1 moves the camera 0.119 closer.
		/// </summary>
		private void LateUpdate()
		{
			if (_target == null)
			{return;}
			
			_mousePosition = Input.mousePosition;

			if (_isBeginMove)
			{
				float value = Input.GetAxis ("Mouse ScrollWheel");

				if (value != 0 && _mousePosition.x >= 0 && _mousePosition.x <= Screen.width && 
				    _mousePosition.y >= 0 && _mousePosition.y <= Screen.height)
				{
					_distance -= value * _mSpeed; 
					_distance =  Mathf.Clamp(_distance, _minDistance, _maxDistance);
					EventDispatcher.TriggerEvent(MessageField.DISTANCECHANGE,_distance);
				}
				
				//做球型插值，插值角度到目标角度
				Vector3 negDistance = new Vector3(0.0f, 0.0f, -_distance);
				Vector3 position = _moveQotation * negDistance + _target.position;

				_cameraTransform.rotation = Quaternion.Lerp(_cameraTransform.rotation, _moveQotation, Time.deltaTime * _damping * 0.5f);
				_cameraTransform.position = Vector3.Lerp(_cameraTransform.position, position, Time.deltaTime * _damping * 0.5f);
			}
		}

		/// <summary>
		/// Takes a distance sent back through SCROLLWHELLDISTANCE; the value is stored without
		/// clamping and is not broadcast again.
		/// </summary>
		private void ScrollWhellDistance(float value)
		{
			if (Mathf.Approximately(value, _distance))
			{
				return;
			}

			_distance = value;
		}

		/// <summary>
		/// Gives Euler(30, 320, 0) from the (30, 40, 0) start angle, so _m_x becomes 320.
		/// DeltaAngle maps pitch into −180..180, so 30 stays 30 while 330 would become −30, which
		/// suits the ±50 clamp.
		/// </summary>
		private void RestRotation()
		{
			_isBeginMove = true;
			_moveQotation = Quaternion.Euler(_initAngle.x, 360 - _initAngle.y, _initAngle.z);
			_m_x = _moveQotation.eulerAngles.y;
			_m_y = Mathf.DeltaAngle(0f, _moveQotation.eulerAngles.x);
		}

		#region OperateControlCamera
		
		/// <summary>
		/// Adds rot to the camera's current Euler angles and syncs _m_x/_m_y, so later swipes
		/// continue from this orientation; LateUpdate then eases the camera to it.
		/// </summary>
		public void Roation(Vector3 rot)
		{
			_isBeginMove = true;
			_moveQotation = Quaternion.Euler(_cameraTransform.rotation.eulerAngles + rot);
			_m_x = _moveQotation.eulerAngles.y;
			_m_y = Mathf.DeltaAngle(0f, _moveQotation.eulerAngles.x);
		}

		/// <summary>
		/// rot.y is treated as the vertical delta and rot.x as the horizontal one, as with swipe
		/// deltaPosition; easing is left enabled afterwards.
		/// </summary>
		public void GestureRoation(Vector3 rot)
		{
			_isBeginMove = false;
			RotationByDelta(rot.y, rot.x);
			_isBeginMove = true;
		}

		/// <summary>
		/// Positive pinch.x moves the camera away, as pinch in does.
		/// </summary>
		public void GesturePinch(Vector3 pinch)
		{
			_distance += pinch.x * Time.deltaTime * _mSpeed;
			_distance = Mathf.Clamp(_distance, _minDistance, _maxDistance);
			EventDispatcher.TriggerEvent(MessageField.DISTANCECHANGE,_distance);	
		}
		
		#endregion
	}
	
	
}
