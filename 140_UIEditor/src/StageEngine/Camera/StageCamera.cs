/*
 * Lazily supplies one orthographic camera that draws only the UI layer. Reading Cameara creates
 * the camera whenever none exists or the previous one was destroyed, and OnCreateCameraEvent fires
 * for each new camera. A StageCameraBehaviour on the same object reports its destruction so the
 * class can raise OnDestoryCameraEvent.
 */
using UICommon.Camera;
using UnityEngine;
using System;
using Autofac;

namespace UIEditor.StageEngine.Camera
{
	[Autofac.Register(Singleton = true)]
	class StageCamera : IStageCamera
	{
		UnityEngine.Camera _camera;
		StageCameraBehaviour _behaviour;

		public Action<UnityEngine.Camera> OnCreateCameraEvent { get; set; }
		public Action<UnityEngine.Camera> OnDestoryCameraEvent { get; set; }

		public UnityEngine.Camera Cameara
		{
			get
			{
				// Unity's null comparison also holds for a destroyed component, and IsDestroied
				// covers the behaviour's own flag. In either case a new camera is built.
				if (_behaviour == null || _behaviour.IsDestroied)
				{
					CreateCamera();
				}

				return _camera;
			}
		}

		private void CreateCamera()
		{
			var _go = new GameObject("UIStageCamera")
			{
				layer = UnityEngine.LayerMask.NameToLayer("UI"),
			};

			_camera = _go.AddComponent<UnityEngine.Camera>();
			// Clearing only depth draws the UI over whatever lower-depth cameras rendered, and
			// depth 1 orders this camera after depth-0 cameras. With UI as layer 5, the culling
			// mask is 1 << 5 = 32.
			_camera.clearFlags = CameraClearFlags.Depth;
			_camera.cullingMask = 1 << LayerMask.NameToLayer("UI");
			_camera.orthographic = true;
            _camera.farClipPlane = 102.0f;
            _camera.depth = 1;
			_behaviour = _go.AddComponent<StageCameraBehaviour>();
			_behaviour.OnDestroyHandler = OnStageCameraDestroy;

			if (OnCreateCameraEvent != null)
				OnCreateCameraEvent(_camera);
		}

		private void OnStageCameraDestroy()
		{
			if (_camera == null)
				return;
			
			if (OnDestoryCameraEvent != null)
				OnDestoryCameraEvent(_camera);
		}
	}

	public class StageCameraBehaviour : MonoBehaviour
	{
		bool _bDestroied = false;
		public bool IsDestroied{
			get
			{
				return _bDestroied;
			}
		}
		public System.Action OnDestroyHandler;

		void Awake()
		{
			_bDestroied = false;
		}

		void OnDestroy()
		{
			_bDestroied = true;
			if (OnDestroyHandler != null)
				OnDestroyHandler ();
		}
	}
}
