/*
 * Wraps a lazily built PC device camera in the ISRCameraRig interface and remembers each pose
 * setting so it can be reapplied. Most setters store their value in a nullable field, where null
 * means never set, and push it to the device camera at once, while most getters read the live pose
 * back from that camera. The camera type, the centre object and the offset decide where the camera
 * root and its slider sit, and a transform character controller moves the camera in first person.
 * The constructor subscribes InitCameraRigOnCameraCreated to the device-init event, which resets
 * the camera object and replays the stored settings in a fixed order.
 */
using System;
using UnityEngine;
using Autofac;
using SRInputDeviceLib;

namespace SRRpgCameraControlLib
{
    [RegisterAttribute(typeof(ISRCameraRig), "SRDefaultCameraRig")]
    class SRDefaultCameraRig : ISRCameraRig
    {
        bool _enable = default(bool);

        public bool enable
        {
            get { return _enable; }
            set { _enable = value; }
        }

        bool _restricted = default(bool);

        public bool restricted
        {
            get { return _restricted; }
            set { _restricted = value; }
        }
        SRFreezePosOffset _freezePosOffset = default(SRFreezePosOffset);

        public SRFreezePosOffset freezePosOffset
        {
            get { return _freezePosOffset; }
            set { _freezePosOffset = value; }
        }

        /// <summary>
        /// Built on the first read of _DeviceCamera and then kept; the rig's members reach the
        /// device camera through that property rather than this field.
        /// </summary>
        ISRCameraMainInput _deviceCamera = default(ISRCameraMainInput);

        /// <summary>
        /// Reading this property is what creates the device camera, so any getter, setter or method
        /// that touches it can trigger creation.
        /// </summary>
        ISRCameraMainInput _DeviceCamera
        {
            get
            {
                if (_deviceCamera != null)
                {
                    return _deviceCamera;
                }

                // Init(null) runs straight after construction, before the camera is handed out or
                // cached state is applied to it.
                _deviceCamera = new SRPCCamera();
                _deviceCamera.Init(null);

                // Whichever runs first, this getter or curCharacterController, decides what the
                // default controller is bound to: here it is this rig's own camera object, there
                // it is the global device camera's object.
                if (_characterCtrl == null)
                {
                    _characterCtrl = SRCameraModuleFacade.characterControllerFactory.CreateCharacterController<ISRTransformCharacterController>();
                    _characterCtrl.SetControlObject(_deviceCamera.CameraGameObject);
                    _characterCtrl.enabled = true;
                }

                return _deviceCamera;
            }
        }

        /// <summary>
        /// Like the other getters, reading this creates the device camera and, if none exists yet,
        /// the default character controller.
        /// </summary>
        public GameObject gameObject
        {
            get { return _DeviceCamera == null ? null : _DeviceCamera.Root; }
        }

        public Transform transform
        {
            get { return _DeviceCamera == null ? null : _DeviceCamera.Root.transform; }
        }

        public Camera camera
        {
            get { return _DeviceCamera == null ? null : _DeviceCamera.CameraComponent; }
        }

        /// <summary>
        /// Shares _rootPosition with rootPosition, so the last write through either name is the one
        /// the start-up replay restores.
        /// </summary>
        [Obsolete]
        public Vector3 position
        {
            get { return _DeviceCamera == null ? Vector3.zero : _DeviceCamera.GetRootPosition(false); }
            set
            {
                _rootPosition = value;
                if (_DeviceCamera != null && _rootPosition != null)
                {
                    _DeviceCamera.SetRootPosition((Vector3)_rootPosition, false);
                }
            }
        }

        /// <summary>
        /// Shares _sliderPostion with sliderPostion; the getter reads the live world slider, not
        /// the stored value.
        /// </summary>
        [Obsolete]
        public Vector3 cameraPosition
        {
            get { return _DeviceCamera == null ? Vector3.zero : _DeviceCamera.GetSlider(false); }
            set
            {
                _sliderPostion = value;
                if (_DeviceCamera != null && _sliderPostion != null)
                {
                    _DeviceCamera.SetSlider((Vector3)_sliderPostion, false);
                }
            }
        }

        /// <summary>
        /// Shares _rotaterEulerAngles with rotaterEulerAngles, so the replay restores the last
        /// angles written through either name.
        /// </summary>
        [Obsolete]
        public Vector3 eulerAngles
        {
            get { return _DeviceCamera == null ? Vector3.zero : _DeviceCamera.GetVector3Rotator(false); }
            set
            {
                _rotaterEulerAngles = value;
                if (_DeviceCamera != null && _rotaterEulerAngles != null)
                {
                    _DeviceCamera.SetRotator((Vector3)_rotaterEulerAngles, false);
                }
            }
        }

        /// <summary>
        /// Shares _rotaterRotation with rotaterRotation; during replay this quaternion is applied
        /// after the Euler angles and so wins over them.
        /// </summary>
        [Obsolete]
        public Quaternion rotation
        {
            get { return _DeviceCamera == null ? default(Quaternion) : _DeviceCamera.GetQuaternionRotator(false); }
            set
            {
                _rotaterRotation = value;
                if (_DeviceCamera != null && _rotaterRotation != null)
                {
                    _DeviceCamera.SetRotator((Quaternion)_rotaterRotation, false);
                }
            }
        }

        /// <summary>
        /// Null until first assigned; the replay only reapplies fields that are not null, so unset
        /// values leave the reset camera pose alone.
        /// </summary>
        Vector3? _rootPosition = default(Vector3?);

        /// <summary>
        /// The getter reads the current world root position from the device camera, so after input
        /// or a reset it can differ from the value last assigned.
        /// </summary>
        public Vector3 rootPosition
        {
            get { return _DeviceCamera == null ? Vector3.zero : _DeviceCamera.GetRootPosition(false); }
            set
            {
                _rootPosition = value;
                if (_DeviceCamera != null && _rootPosition != null)
                {
                    _DeviceCamera.SetRootPosition((Vector3)_rootPosition, false);
                }
            }
        }

        /// <summary>
        /// World-space slider offset; null until assigned, and then restored by the replay after
        /// the root position.
        /// </summary>
        Vector3? _sliderPostion = default(Vector3?);

        public Vector3 sliderPostion
        {
            get { return _DeviceCamera == null ? Vector3.zero : _DeviceCamera.GetSlider(false); }
            set
            {
                _sliderPostion = value;
                if (_DeviceCamera != null && _sliderPostion != null)
                {
                    _DeviceCamera.SetSlider((Vector3)_sliderPostion, false);
                }
            }
        }
        /// <summary>
        /// World Euler angles for the rotator part of the camera, kept for the replay.
        /// </summary>
        Vector3? _rotaterEulerAngles = default(Vector3?);

        public Vector3 rotaterEulerAngles
        {
            get { return _DeviceCamera == null ? Vector3.zero : _DeviceCamera.GetVector3Rotator(false); }
            set
            {
                _rotaterEulerAngles = value;
                if (_DeviceCamera != null && _rotaterEulerAngles != null)
                {
                    _DeviceCamera.SetRotator((Vector3)_rotaterEulerAngles, false);
                }
            }
        }

        /// <summary>
        /// World rotation kept for the replay, where it is applied after the world Euler angles.
        /// </summary>
        Quaternion? _rotaterRotation = default(Quaternion?);
        public Quaternion rotaterRotation
        {
            get { return _DeviceCamera == null ? default(Quaternion) : _DeviceCamera.GetQuaternionRotator(false); }
            set
            {
                _rotaterRotation = value;
                if (_DeviceCamera != null && _rotaterRotation != null)
                {
                    _DeviceCamera.SetRotator((Quaternion)_rotaterRotation, false);
                }
            }
        }

        /// <summary>
        /// Shares _rootLocalPosition with rootLocalPosition; local values are applied after world
        /// values in the replay, so a stored local root position overrides a stored world one.
        /// </summary>
        [Obsolete]
        public Vector3 localPosition
        {
            get { return _DeviceCamera == null ? Vector3.zero : _DeviceCamera.GetRootPosition(true); }
            set
            {
                _rootLocalPosition = value;
                if (_DeviceCamera != null && _rootLocalPosition != null)
                {
                    _DeviceCamera.SetRootPosition((Vector3)_rootLocalPosition, true);
                }
            }
        }

        /// <summary>
        /// Shares _sliderLocalPostion with sliderLocalPostion, which the camera type and offset
        /// also write through SetSlider(…, true) without touching this field.
        /// </summary>
        [Obsolete]
        public Vector3 cameraLocalPosition
        {
            get { return _DeviceCamera == null ? Vector3.zero : _DeviceCamera.GetSlider(true); }
            set
            {
                _sliderLocalPostion = value;
                if (_DeviceCamera != null && _sliderLocalPostion != null)
                {
                    _DeviceCamera.SetSlider((Vector3)_sliderLocalPostion, true);
                }
            }
        }

        /// <summary>
        /// Shares _rotaterLocalEulerAngles with rotaterLocalEulerAngles; Rotate changes the same
        /// local rotator but does not update this field.
        /// </summary>
        [Obsolete]
        public Vector3 localEulerAngles
        {
            get { return _DeviceCamera == null ? Vector3.zero : _DeviceCamera.GetVector3Rotator(true); }
            set
            {
                _rotaterLocalEulerAngles = value;
                if (_DeviceCamera != null && _rotaterLocalEulerAngles != null)
                {
                    _DeviceCamera.SetRotator((Vector3)_rotaterLocalEulerAngles, true);
                }
            }
        }

        /// <summary>
        /// Shares _rotaterLocalRotation with rotaterLocalRotation, the last rotation applied by the
        /// replay before any look-at.
        /// </summary>
        [Obsolete]
        public Quaternion localRotation
        {
            get { return _DeviceCamera == null ? default(Quaternion) : _DeviceCamera.GetQuaternionRotator(true); }
            set
            {
                _rotaterLocalRotation = value;
                if (_DeviceCamera != null && _rotaterLocalRotation != null)
                {
                    _DeviceCamera.SetRotator((Quaternion)_rotaterLocalRotation, true);
                }
            }
        }

        /// <summary>
        /// Local root position kept for the replay, where it follows all world-space values.
        /// </summary>
        Vector3? _rootLocalPosition = default(Vector3?);

        public Vector3 rootLocalPosition
        {
            get { return _DeviceCamera == null ? Vector3.zero : _DeviceCamera.GetRootPosition(true); }
            set
            {
                _rootLocalPosition = value;
                if (_DeviceCamera != null && _rootLocalPosition != null)
                {
                    _DeviceCamera.SetRootPosition((Vector3)_rootLocalPosition, true);
                }
            }
        }

        /// <summary>
        /// Local slider kept for the replay; the offset is replayed afterwards and, in third
        /// person, overwrites this slider.
        /// </summary>
        Vector3? _sliderLocalPostion = default(Vector3?);
        public Vector3 sliderLocalPostion
        {
            get { return _DeviceCamera == null ? Vector3.zero : _DeviceCamera.GetSlider(true); }
            set
            {
                _sliderLocalPostion = value;
                if (_DeviceCamera != null && _sliderLocalPostion != null)
                {
                    _DeviceCamera.SetSlider((Vector3)_sliderLocalPostion, true);
                }
            }
        }

        /// <summary>
        /// Local Euler angles kept for the replay; a local rotation set as well is applied after
        /// them and wins.
        /// </summary>
        Vector3? _rotaterLocalEulerAngles = default(Vector3?);

        public Vector3 rotaterLocalEulerAngles
        {
            get { return _DeviceCamera == null ? Vector3.zero : _DeviceCamera.GetVector3Rotator(true); }
            set
            {
                _rotaterLocalEulerAngles = value;
                if (_DeviceCamera != null && _rotaterLocalEulerAngles != null)
                {
                    _DeviceCamera.SetRotator((Vector3)_rotaterLocalEulerAngles, true);
                }
            }
        }

        /// <summary>
        /// Local rotation kept for the replay; a stored look-at target is applied later and turns
        /// the camera again.
        /// </summary>
        Quaternion? _rotaterLocalRotation = default(Quaternion?);
        public Quaternion rotaterLocalRotation
        {
            get { return _DeviceCamera == null ? default(Quaternion) : _DeviceCamera.GetQuaternionRotator(true); }
            set
            {
                _rotaterLocalRotation = value;
                if (_DeviceCamera != null && _rotaterLocalRotation != null)
                {
                    _DeviceCamera.SetRotator((Quaternion)_rotaterLocalRotation, true);
                }
            }
        }

        /// <summary>
        /// Scale kept for the replay; with no device camera the getter gives Vector3.zero rather
        /// than a unit scale.
        /// </summary>
        Vector3? _localScale = default(Vector3?);

        public Vector3 localScale
        {
            get { return _DeviceCamera == null ? Vector3.zero : _DeviceCamera.GetScaler(); }
            set
            {
                _localScale = value;
                if (_DeviceCamera != null && _localScale != null)
                {
                    _DeviceCamera.SetScaler((Vector3)_localScale);
                }
            }
        }

        /// <summary>
        /// Used as an offset, not a position. In third person it becomes the local slider;
        /// otherwise the world root is placed at the centre object plus it.
        /// </summary>
        Vector3? _theoryPosition = default(Vector3?);

        /// <summary>
        /// Unlike the pose getters, this returns the stored offset, or zero when none was set, and
        /// does not read the camera back.
        /// </summary>
        public Vector3 theoryPosition
        {
            get { return _theoryPosition == null ? Vector3.zero : (Vector3)_theoryPosition; }
            set
            {
                _theoryPosition = value;
                if (_DeviceCamera == null || _theoryPosition == null)
                {
                    return;
                }

                // In third person the offset is the camera's local distance from the root, for
                // example (0,2,-5) places it 2 up and 5 behind the root.
                if (_cameraType == SRECameraType.ThirdPerson)
                {
                    _DeviceCamera.SetSlider((Vector3)_theoryPosition, true);
                    return;
                }

                // Places the world root at the centre object plus the offset, as cameraType does, on
                // every assignment. For example, centre (1,0,0) with offset (0,2,0) gives (1,2,0),
                // and assigning the same offset again, or the start-up replay, keeps (1,2,0).
                if (_centerGameObject != null)
                {
                    _DeviceCamera.SetRootPosition(_centerGameObject.transform.position + (Vector3)_theoryPosition, false);
                }
            }
        }

        /// <summary>
        /// Only the centre's position at the moment of assignment is used; this class reads it
        /// again only when a setter runs or the replay runs.
        /// </summary>
        GameObject _centerGameObject = default(GameObject);
        public GameObject centerGameObject
        {
            get { return _centerGameObject; }
            set
            {
                _centerGameObject = value;
                if (_DeviceCamera != null && _centerGameObject != null)
                {
                    // Snaps the world root onto the centre without the offset; in first person the
                    // replay then applies the offset through theoryPosition.
                    _DeviceCamera.SetRootPosition(_centerGameObject.transform.position, false);
                }
            }
        }

        /// <summary>
        /// At most one of these two is non-null, because each LookAt overload clears the other, so
        /// the replay re-aims at the target set last.
        /// </summary>
        Vector3? _lookAtPos = default(Vector3?);
        Transform _lookAtTrans = default(Transform);

        public SRECameraType cameraType
        {
            get { return _cameraType; }
            // The type is stored before any check, so a type set while the centre object is
            // missing is still replayed once device init finishes.
            set
            {
                _cameraType = value;
                if (_DeviceCamera == null)
                {
                    return;
                }

                if (_centerGameObject == null)
                {
                    Debug.LogWarning("The center gameObject is empty so that the camera type cannot be set.");
                    return;
                }

                // First person: root at centre plus offset, slider zeroed, and the camera aimed
                // one step along the centre's horizontal forward at the root's height; for example
                // root (1,2,0) and forward (0,0.5,0.87) give a look point of (1,2,0.87).
                if (_cameraType == SRECameraType.FirstPerson)
                {
                    var sliderPos = new Vector3(0, 0, 0);
                    var thoPos = Vector3.zero;
                    if (_theoryPosition != null)
                    {
                        thoPos = (Vector3)_theoryPosition;
                    }
                    _DeviceCamera.SetRootPosition(_centerGameObject.transform.position + thoPos, false);
                    _DeviceCamera.SetSlider(sliderPos, true);
                    var forward = _centerGameObject.transform.forward;
                    var rootPos = _DeviceCamera.GetRootPosition(false);
                    // Keeping rootPos.y drops the vertical part of the centre's forward, so the
                    // camera looks level.
                    _DeviceCamera.LookAt(new Vector3(rootPos.x + forward.x, rootPos.y, rootPos.z + forward.z));
                }
                else
                {
                    // Any type other than first person puts the root on the centre itself and uses
                    // the offset as the local slider.
                    var thoPos = Vector3.zero;
                    if (_theoryPosition != null)
                    {
                        thoPos = (Vector3)_theoryPosition;
                    }
                    _DeviceCamera.SetRootPosition(_centerGameObject.transform.position, false);
                    _DeviceCamera.SetSlider(thoPos, true);
                }
            }
        }

        SRECameraType _cameraType = default(SRECameraType);

        /// <summary>
        /// Set lazily by _DeviceCamera or curCharacterController, or replaced through
        /// SetCharacterController.
        /// </summary>
        ISRCharacterController _characterCtrl = default(ISRCharacterController);

        /// <summary>
        /// Each time the device reports init finished, the stored settings are replayed onto the
        /// freshly reset camera object.
        /// </summary>
        public SRDefaultCameraRig()
        {
            MinoLixInputListener.OnDeviceInitFinish += InitCameraRigOnCameraCreated;
        }

        /// <summary>
        /// Removes the same handler the constructor added; Destroy removes it too.
        /// </summary>
        ~SRDefaultCameraRig()
        {
            MinoLixInputListener.OnDeviceInitFinish -= InitCameraRigOnCameraCreated;
        }

        /// <summary>
        /// Passes the GameObject to the device camera with fixed extra arguments, creating the
        /// device camera first if needed.
        /// </summary>
        public void SetCamera(GameObject camera)
        {
            if (_DeviceCamera == null)
            {
                return;
            }
            _DeviceCamera.SetCamera(camera, null, true);
        }

        /// <summary>
        /// Expects a non-null target, since its gameObject is read whenever the device camera
        /// exists; the transform itself is kept, so a replay aims at wherever it is then.
        /// </summary>
        public void LookAt(Transform target)
        {
            _lookAtPos = null;
            _lookAtTrans = target;
            if (_DeviceCamera == null)
            {
                return;
            }
            _DeviceCamera.LookAt(target.gameObject);
        }

        /// <summary>
        /// The point is stored by value, so a replay aims at the same world point even if the scene
        /// has moved.
        /// </summary>
        public void LookAt(Vector3 position)
        {
            _lookAtPos = position;
            _lookAtTrans = null;
            if (_DeviceCamera == null)
            {
                return;
            }
            _DeviceCamera.LookAt(position);
        }

        /// <summary>
        /// Adds the deltas to the current local Euler angles; for example (10,30,0) with
        /// Rotate(5,-10) becomes (15,20,0). Values are not clamped and the stored rotation fields
        /// are not updated.
        /// </summary>
        public void Rotate(float upAxisValue, float rightAxisValue, float forwardAxisValue = 0)
        {
            if (_DeviceCamera == null)
            {
                return;
            }
            var rotByX = _DeviceCamera.GetVector3Rotator(true).x + upAxisValue;
            var rotByY = _DeviceCamera.GetVector3Rotator(true).y + rightAxisValue;
            var rotByZ = _DeviceCamera.GetVector3Rotator(true).z + forwardAxisValue;
            _DeviceCamera.SetRotator(new Vector3(rotByX, rotByY, rotByZ), true);
        }

        /// <summary>
        /// Moves the local slider along direct scaled by zoomValue; for example slider (0,0,-5),
        /// direct (0,0,1) and zoomValue 2 give (0,0,-3). In first person the call has no effect.
        /// </summary>
        public void Tranlate(Vector3 direct, float zoomValue)
        {
            if (_cameraType == SRECameraType.FirstPerson)
            {
                return;
            }

            if (_DeviceCamera == null)
            {
                return;
            }

            _DeviceCamera.GetSlider(true);
            var slider = _DeviceCamera.GetSlider(true) + direct * zoomValue;
            _DeviceCamera.SetSlider(slider, true);
        }

        /// <summary>
        /// When no controller exists yet, builds a transform controller bound to the global device
        /// camera's object, which can differ from this rig's own device camera.
        /// </summary>
        ISRCharacterController curCharacterController
        {
            get
            {
                if (_characterCtrl == null)
                {
                    _characterCtrl = SRCameraModuleFacade.characterControllerFactory.CreateCharacterController<ISRTransformCharacterController>();
                    _characterCtrl.SetControlObject(SRVLInputManager.deviceMainInput.CameraGameObject);
                    _characterCtrl.enabled = true;
                }
                return _characterCtrl;
            }
        }

        /// <summary>
        /// The three direction queries return Vector3.zero when no device camera is available and
        /// otherwise read the camera directly.
        /// </summary>
        public Vector3 GetForwardDir()
        {
            if (_DeviceCamera == null)
            {
                return Vector3.zero;
            }

            return _DeviceCamera.GetForwardDir();
        }

        public Vector3 GetRightDir()
        {
            if (_DeviceCamera == null)
            {
                return Vector3.zero;
            }

            return _DeviceCamera.GetRightDir();
        }

        public Vector3 GetUpDir()
        {
            if (_DeviceCamera == null)
            {
                return Vector3.zero;
            }

            return _DeviceCamera.GetUpDir();
        }

        /// <summary>
        /// Destroys the device camera, passing true, and detaches the replay handler so a later
        /// device init does not reapply settings.
        /// </summary>
        public void Destroy()
        {
            if (_DeviceCamera == null)
            {
                return;
            }
            _DeviceCamera.Destroy(true);

            MinoLixInputListener.OnDeviceInitFinish -= InitCameraRigOnCameraCreated;
        }

        /// <summary>
        /// Reading or writing this creates the default controller when none exists, so it never
        /// reports a missing controller as false.
        /// </summary>
        public bool enableCharacterController
        {
            get { return curCharacterController == null ? false : curCharacterController.enabled; }
            set
            {
                if (curCharacterController == null)
                {
                    return;
                }
                curCharacterController.enabled = value;
            }
        }

        /// <summary>
        /// Same lazy path as curCharacterController, so the first read can create and enable a
        /// controller.
        /// </summary>
        public ISRCharacterController characterController
        {
            get
            {
                return curCharacterController;
            }
        }

        /// <summary>
        /// A null controller is ignored. A controller with no GameObject is bound to the global
        /// device camera, when it exists, before it replaces the current one. Its enabled state is
        /// left unchanged.
        /// </summary>
        public void SetCharacterController(ISRCharacterController ctrl)
        {
            if (ctrl == null)
            {
                return;
            }

            if (ctrl.gameObject == null && SRVLInputManager.deviceMainInput != null)
            {
                ctrl.SetControlObject(SRVLInputManager.deviceMainInput.CameraGameObject);
            }
            _characterCtrl = ctrl;
        }

        /// <summary>
        /// Motion is forwarded only in first person; in other camera types it is dropped, and
        /// Tranlate moves the camera instead.
        /// </summary>
        public void Move(Vector3 motion)
        {
            if (_cameraType == SRECameraType.FirstPerson && curCharacterController != null)
            {
                curCharacterController.Move(motion);
            }
        }

        /// <summary>
        /// Nothing runs per call; all camera changes happen in the setters, LookAt, Rotate,
        /// Tranlate and Move.
        /// </summary>
        public void Process()
        {
        }

        /// <summary>
        /// Resets the camera object, then reapplies the stored settings in a fixed order. Each
        /// later setter can override an earlier one: the camera type and the centre object set the
        /// root and slider, the explicit positions follow, and in first person the offset then puts the
        /// root on the centre plus the offset.
        /// Changing this order changes the final pose.
        /// </summary>
        void InitCameraRigOnCameraCreated()
        {
            if (_DeviceCamera == null)
            {
                return;
            }
            // The reset comes first so that every stored value below is applied to the camera
            // object's reset state rather than on top of its old pose.
            SRHelper.Reset(_DeviceCamera.CameraGameObject);

            enable = _enable;
            // Replaying the type reapplies the centre and offset layout, or only logs a warning
            // when no centre object is set.
            cameraType = _cameraType;
            if (_centerGameObject != null)
            {
                // In first person this snaps the root back onto the bare centre, for example
                // (1,0,0) with offset (0,2,0); theoryPosition later restores (1,2,0).
                centerGameObject = _centerGameObject;
            }

            if (_rootPosition != null)
            {
                // World position, slider and rotation are applied before the local ones, so a
                // local value set for the same part overrides its world value.
                rootPosition = (Vector3)_rootPosition;
            }

            if (_sliderPostion != null)
            {
                sliderPostion = (Vector3)_sliderPostion;
            }

            if (_rotaterEulerAngles != null)
            {
                rotaterEulerAngles = (Vector3)_rotaterEulerAngles;
            }

            if (_rotaterRotation != null)
            {
                rotaterRotation = (Quaternion)_rotaterRotation;
            }

            if (_rootLocalPosition != null)
            {
                rootLocalPosition = (Vector3)_rootLocalPosition;
            }

            if (_sliderLocalPostion != null)
            {
                sliderLocalPostion = (Vector3)_sliderLocalPostion;
            }

            if (_rotaterLocalEulerAngles != null)
            {
                rotaterLocalEulerAngles = (Vector3)_rotaterLocalEulerAngles;
            }

            if (_rotaterLocalRotation != null)
            {
                rotaterLocalRotation = (Quaternion)_rotaterLocalRotation;
            }

            if (_localScale != null)
            {
                // Scale comes after all position and rotation values and does not depend on them.
                localScale = (Vector3)_localScale;
            }

            if (_theoryPosition != null)
            {
                // The offset runs after every explicit position: in third person it overwrites the
                // local slider, in other types it moves the root to centre plus offset.
                theoryPosition = (Vector3)_theoryPosition;
            }

            if (_lookAtPos != null)
            {
                // Look-at runs last, so it turns the camera after all the stored rotations have
                // been applied.
                LookAt((Vector3)_lookAtPos);
            }

            if (_lookAtTrans != null)
            {
                LookAt(_lookAtTrans);
            }
        }
    }
}
