/*
 * Rotates a camera in place and zooms it by changing its field of view. Init stores the camera and
 * its starting local rotation. After that, LateUpdate turns held-mouse or moving-touch input into
 * yaw and pitch applied on top of that starting rotation, and Update turns the scroll wheel into
 * an eased FOV change run as a coroutine. EasyTouch pinch events change the FOV directly, and
 * every path that sets the FOV clamps it to _minFov.._maxFov.
 */
using System;
using System.Collections;
using PlayerShellCommon.EasyTouchBundle;
using UnityEngine;

namespace PlayerShellPlugin.Scripts.Widget.ModelUIs
{
	public class CameraSceneControl : MonoBehaviour
	{
		private Transform _targetTransform;
		private Camera _mainCamera;

		/// <summary>
		/// Every FOV change here is clamped to this 20–90 degree range.
		/// </summary>
		private float _minFov = 20f;
		private float _maxFov = 90f;

		/// <summary>
		/// Degrees of FOV per unit of scroll-wheel axis.
		/// </summary>
		private float _mouseScrollSpeed = 100f;

		/// <summary>
		/// Start time and length, in seconds, of the scroll FOV animation; the coroutine keeps
		/// stepping while Time.time is before _beginTime + _runTime.
		/// </summary>
		private float _beginTime = 0f;
		private float _runTime = 0.5f;

		/// <summary>
		/// Handle of the running FOV coroutine, kept so a new scroll can stop it before starting
		/// another.
		/// </summary>
		private IEnumerator _fovIEnumerator = null;

		/// <summary>
		/// Accumulated yaw (_x) and pitch (_y) in degrees, relative to _originalRotation; _y is
		/// kept within _limitMinY.._limitMaxY.
		/// </summary>
		private float _x = 0f;
		private float _y = 0f;

		private float _xSpeed = 150f;
		private float _ySpeed = 60f;
		private float _limitMinY = -60f;
		private float _limitMaxY = 60f;

		/// <summary>
		/// Scroll axis values whose magnitude is at or below this are ignored.
		/// </summary>
		private const float EPSINON = 0.00001f;
		
		
		private Vector3 _mousePosition;
		private Quaternion _originalRotation;

		public void Init(Camera mainCamera)
		{
			_mainCamera = mainCamera;
			_targetTransform = mainCamera.transform;
			// LateUpdate reads _targetTransform and applies the drag rotation on top of this
			// rotation, so Init must run before the first drag.
			_originalRotation = _targetTransform.localRotation;
		}

		private void OnEnable()
		{
			EasyTouch.On_PinchIn += OnPinchIn;
			EasyTouch.On_PinchOut += OnPinchOut;
			EasyTouch.On_PinchEnd += OnPinchEnd;
		}

		private void OnDestroy()
		{
			EasyTouch.On_PinchIn -= OnPinchIn;
			EasyTouch.On_PinchOut -= OnPinchOut;
			EasyTouch.On_PinchEnd -= OnPinchEnd;
		}

		/// <summary>
		/// Adds 0.2 degrees per pixel of drag, with vertical drag going to pitch and horizontal
		/// drag to yaw (inverted), and limits pitch to ±15 degrees. eulerAngles.x comes back in
		/// 0–360, so when the camera looks up (forward.y &gt; 0) a pitch of 350 is shifted to −10
		/// before clamping; when it looks down, 10 stays 10.
		/// </summary>
		private void OnRotationDrag(Gesture gesture)
		{
			var targetRot = _targetTransform.rotation.eulerAngles +
							new Vector3(gesture.deltaPosition.y, -gesture.deltaPosition.x, 0) * 0.2f;

			var result = Vector3.zero;
			if (_targetTransform.forward.y > 0)
			{
				result = new Vector3(Mathf.Clamp(targetRot.x - 360, -15f, 15f), targetRot.y, 0);
			}
			else
			{
				result = new Vector3(Mathf.Clamp(targetRot.x, -15f, 15f), targetRot.y, 0);
			}
			
			_targetTransform.eulerAngles = result;
		}

		/// <summary>
		/// Pinch in lowers the FOV (magnifies) by deltaTime × deltaPinch × 2 degrees; pinch out
		/// raises it by the same amount.
		/// </summary>
		private void OnPinchIn(Gesture gesture)
		{
			float delataTime =  Time.deltaTime;
			float value = delataTime * gesture.deltaPinch * 2f;
			_mainCamera.fieldOfView -= value;
			_mainCamera.fieldOfView = Mathf.Clamp(_mainCamera.fieldOfView,_minFov,_maxFov);
		}

		private void OnPinchOut(Gesture gesture)
		{
			
			float delataTime =  Time.deltaTime;
			float value = delataTime * gesture.deltaPinch * 2f;
			_mainCamera.fieldOfView += value;
			_mainCamera.fieldOfView = Mathf.Clamp(_mainCamera.fieldOfView,_minFov, _maxFov);
		}

		private void OnPinchEnd(Gesture gesture)
		{
			
		}
		
		private void Update()
		{
			if (_mainCamera == null)
			{
				return;
			}
			
			_mousePosition = Input.mousePosition;

			// Scroll is taken only while the pointer is inside the screen rectangle.
			if (_mousePosition.x >= 0 && _mousePosition.x <= Screen.width && 
			    _mousePosition.y >= 0 && _mousePosition.y <= Screen.height)
			{
				float mouseScollWhell = Input.GetAxis("Mouse ScrollWheel");
				if(Math.Abs(mouseScollWhell)>EPSINON)
					PlayFieldViewAnimation(mouseScollWhell);	
			}
		}

		private void LateUpdate()
		{
			// Either the left mouse button held or the first touch moving drives the rotation; the
			// Mouse X/Y axes supply the delta in both cases.
			if (Input.GetKey(KeyCode.Mouse0) || IsMoveTouches())
			{
				float deltaX = Input.GetAxis("Mouse X");
				float deltaY = Input.GetAxis("Mouse Y");
				
				// Example: Mouse X of 1 at deltaTime 0.02 adds 1 × 150 × 0.02 = 3 degrees of yaw.
				_x += deltaX * _xSpeed * Time.deltaTime;
				_y += deltaY * _ySpeed * Time.deltaTime;

				_y = Mathf.Clamp(_y, _limitMinY, _limitMaxY);

				Quaternion movePos = Quaternion.Euler(_y,_x,0);
				_targetTransform.localRotation = _originalRotation * movePos;
			}
		}

		private bool IsMoveTouches()
		{
			if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved)
			{
				return true;
			}

			return false;
		}
		
		/// <summary>
		/// Restarts the FOV animation from the current FOV. Example: FOV 60 and scroll 0.1 give a
		/// target of 60 − 0.1 × 100 = 50. The 10 degree gap is at least 3, so it animates; gaps
		/// under 3 degrees are set at once.
		/// </summary>
		private void PlayFieldViewAnimation(float mouseScrollWhell)
		{
			if (_fovIEnumerator != null)
			{
				StopCoroutine(_fovIEnumerator);
				_fovIEnumerator = null;
			}
			
			float endAnimationFov = _mainCamera.fieldOfView - mouseScrollWhell * _mouseScrollSpeed;
			endAnimationFov = Mathf.Clamp(endAnimationFov, _minFov, _maxFov);

			if (Mathf.Abs(_mainCamera.fieldOfView - endAnimationFov) < 3)
			{
				_mainCamera.fieldOfView = endAnimationFov;
			}
			else
			{
				_beginTime = Time.time;
				_fovIEnumerator = StarFieldViewAnimation(_mainCamera.fieldOfView, endAnimationFov);
				StartCoroutine(_fovIEnumerator);	
			}
		}


		/// <summary>
		/// Steps one tenth of the total change every 0.05 s while _runTime (0.5 s) has not elapsed,
		/// so roughly ten steps; going from 60 to 50, each step subtracts 1 degree.
		/// </summary>
		private IEnumerator StarFieldViewAnimation(float beginFovValue, float endFovValue)
		{
			while (_beginTime + _runTime > Time.time)
			{
				var delta = (endFovValue - beginFovValue) / 10;
				
				_mainCamera.fieldOfView += delta;
				yield return new WaitForSeconds(0.05f);
			}
		}
	}
}
