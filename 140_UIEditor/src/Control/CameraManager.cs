/*
 * Holds the editor's current Unity camera and raises OnCameraChangeEvent whenever a different,
 * non-null camera is assigned.
 */
using System;
using Autofac;
using Common.Common;
using UnityEngine;

namespace UIEditor.Control
{
    [Register(Singleton = true)]
    public class CameraManager : ICameraManager
    {
        private Camera _camera;

        public Camera Camera
        {
            get { return _camera; }
            set
            {
                var last = _camera;
                // A null value throws before the assignment, so the camera already held is kept.
                if (value == null) throw new ArgumentNullException("_camera");
                _camera = value;

                // Assigning the camera that is already held raises no event.
                if(last != _camera)
                {
                    if(OnCameraChangeEvent != null)
                        OnCameraChangeEvent(_camera);
                }
            }
        }

        public event Action<Camera> OnCameraChangeEvent;
    }
}
