/*
 * Adapts the device main input, fetched from SRVLInputManager.deviceMainInput on each access, to
 * ISRCameraRig. Transform getters read live from the device and fall back to zero values when it
 * is absent. Transform setters write nullable cache fields, which InitCameraRigOnCameraCreated
 * reapplies when MinoLixInputListener.OnDeviceInitFinish fires. cameraType, centerGameObject and
 * theoryPosition together place the root and slider for first- or third-person use. Process
 * applies the selected axis freeze each time it is called, and a character controller is created
 * lazily for first-person movement.
 */
using UnityEngine.UI;
using System;
using Autofac;
using UnityEngine;
using SRInputDeviceLib;

namespace SRRpgCameraControlLib
{
    /// <summary>
    /// Registered with the container as an ISRCameraRig under the key "MinoLixCameraRig". Every
    /// setter caches its value first and then forwards it only if the device input exists, so
    /// values set before the device is ready are replayed by InitCameraRigOnCameraCreated.
    /// </summary>
    [RegisterAttribute(typeof(ISRCameraRig), "MinoLixCameraRig")]
    internal class MinoLixCameraRig : ISRCameraRig
    {
        /// <summary>
        /// DEFAULT makes ToFreezePosOffset do nothing; any other value makes each Process call
        /// rewrite the local slider.
        /// </summary>
        private SRFreezePosOffset _freezePosOffset = SRFreezePosOffset.DEFAULT;
        private bool _enable;

        #region cached properties
        /// <summary>
        /// Null means the value was never set, so replay skips that field. Once set, these fields
        /// are never cleared in this class, so every later device init replays them.
        /// </summary>
        private Vector3? _rootPosition = null;
        private Vector3? _sliderPostion = null;
        private Vector3? _rotaterEulerAngles = null;
        private Quaternion? _rotaterRotation = null;

        private Vector3? _rootLocalPosition = null;
        private Vector3? _sliderLocalPostion = null;
        private Vector3? _rotaterLocalEulerAngles = null;
        private Quaternion? _rotaterLocalRotation = null;

        private Vector3? _localScale = null;

        /// <summary>
        /// Offset used by cameraType and theoryPosition; its getter returns this cache and does not
        /// consult the device.
        /// </summary>
        private Vector3? _theoryPosition = null;
        private GameObject _centerGameObject = null;

        /// <summary>
        /// At most one of _lookAtPos and _lookAtTrans is non-null, because each LookAt overload
        /// clears the other. Replay therefore re-aims only at the most recent kind of target.
        /// </summary>
        private Vector3? _lookAtPos = null;
        private Transform _lookAtTrans = null;

        /// <summary>
        /// Read from the static manager on each use rather than stored, so the rig acts on whatever
        /// device input is current. The members that use it check it for null first.
        /// </summary>
        private IMinoLixMainInput _deviceCamera { get { return SRVLInputManager.deviceMainInput; } }

        private bool _restricted;
        private SRECameraType _cameraType = SRECameraType.FirstPerson;

        /// <summary>
        /// Filled lazily by curCharacterController or replaced through SetCharacterController.
        /// </summary>
        private ISRCharacterController _characterCtrl;
        #endregion

        public bool enable
        {
            get { return _enable; }
            set
            {
                _enable = value;
            }
        }

        public SRFreezePosOffset freezePosOffset
        {
            get
            {
                return _freezePosOffset;
            }
            set
            {
                _freezePosOffset = value;
            }
        }

        public bool restricted
        {
            get { return _restricted; }
            set { _restricted = value; }
        }

        /// <summary>
        /// gameObject and transform both come from the device Root, or are null before the device
        /// input exists.
        /// </summary>
        public GameObject gameObject
        {
            get
            {
                if (_deviceCamera == null)
                    return null;

                return _deviceCamera.Root;
            }
        }

        public Transform transform
        {
            get
            {
                if (_deviceCamera == null)
                    return null;

                return _deviceCamera.Root.transform;
            }
        }



        /// <summary>
        /// The device input's camera component, or null while no device input exists.
        /// </summary>
        public Camera camera
        {
            get
            {
                if (_deviceCamera == null)
                    return null;

                return _deviceCamera.CameraComponent;
            }
        }

        /// <summary>
        /// The getter returns Vector3.zero when no device input exists, so a root at the origin
        /// looks the same as a device that is not ready. The setter caches first, so the value
        /// survives until replay.
        /// </summary>
        public Vector3 rootPosition
        {
            get { return _deviceCamera != null ? _deviceCamera.GetRootPosition(false) : new Vector3(); }
            set
            {
                _rootPosition = value;

                if (_deviceCamera == null || !_rootPosition.HasValue)
                    return;

                _deviceCamera.SetRootPosition(_rootPosition.Value, false);
            }
        }

        /// <summary>
        /// Same cache-then-forward pattern as rootPosition, applied to the slider instead of the
        /// root.
        /// </summary>
        public Vector3 sliderPostion
        {
            get { return _deviceCamera != null ? _deviceCamera.GetSlider(false) : new Vector3(); }
            set
            {
                _sliderPostion = value;

                if (_deviceCamera == null || !_sliderPostion.HasValue)
                    return;

                _deviceCamera.SetSlider(_sliderPostion.Value, false);
            }
        }

        /// <summary>
        /// The Euler and quaternion setters drive the same device rotator but keep separate caches.
        /// </summary>
        public Vector3 rotaterEulerAngles
        {
            get { return _deviceCamera != null ? _deviceCamera.GetVector3Rotator(false) : new Vector3(); }
            set
            {
                _rotaterEulerAngles = value;

                if (_deviceCamera == null || !_rotaterEulerAngles.HasValue)
                    return;

                _deviceCamera.SetRotator(_rotaterEulerAngles.Value, false);
            }
        }

        /// <summary>
        /// Without device input the getter yields new Quaternion(), which is all zeros, not
        /// Quaternion.identity.
        /// </summary>
        public Quaternion rotaterRotation
        {
            get { return _deviceCamera != null ? _deviceCamera.GetQuaternionRotator(false) : new Quaternion(); }
            set
            {
                _rotaterRotation = value;

                if (_deviceCamera == null || !_rotaterRotation.HasValue)
                    return;

                _deviceCamera.SetRotator(_rotaterRotation.Value, false);
            }
        }

        /// <summary>
        /// Forwarded with isLocal true.
        /// </summary>
        public Vector3 rootLocalPosition
        {
            get { return _deviceCamera != null ? _deviceCamera.GetRootPosition(true) : new Vector3(); }
            set
            {
                _rootLocalPosition = value;

                if (_deviceCamera == null || !_rootLocalPosition.HasValue)
                    return;

                _deviceCamera.SetRootPosition(_rootLocalPosition.Value, true);
            }
        }

        /// <summary>
        /// theoryPosition, cameraType, Tranlate and ToFreezePosOffset also write this local slider
        /// position, so the last writer decides where it ends up.
        /// </summary>
        public Vector3 sliderLocalPostion
        {
            get { return _deviceCamera != null ? _deviceCamera.GetSlider(true) : new Vector3(); }
            set
            {
                _sliderLocalPostion = value;

                if (_deviceCamera == null || !_sliderLocalPostion.HasValue)
                    return;

                _deviceCamera.SetSlider(_sliderLocalPostion.Value, true);
            }
        }

        /// <summary>
        /// Rotate reads these local angles and adds its deltas to them.
        /// </summary>
        public Vector3 rotaterLocalEulerAngles
        {
            get { return _deviceCamera != null ? _deviceCamera.GetVector3Rotator(true) : new Vector3(); }
            set
            {
                _rotaterLocalEulerAngles = value;
                if (_deviceCamera == null || !_rotaterLocalEulerAngles.HasValue)
                    return;

                _deviceCamera.SetRotator(_rotaterLocalEulerAngles.Value, true);
            }
        }

        public Quaternion rotaterLocalRotation
        {
            get { return _deviceCamera != null ? _deviceCamera.GetQuaternionRotator(true) : new Quaternion(); }
            set
            {
                _rotaterLocalRotation = value;

                if (_deviceCamera == null || !_rotaterLocalRotation.HasValue)
                    return;

                _deviceCamera.SetRotator(_rotaterLocalRotation.Value, true);
            }
        }

        /// <summary>
        /// Forwarded through SetScaler, which takes no local flag.
        /// </summary>
        public Vector3 localScale
        {
            get { return _deviceCamera != null ? _deviceCamera.GetScaler() : new Vector3(); }
            set
            {
                _localScale = value;

                if (_deviceCamera == null || !_localScale.HasValue)
                    return;

                _deviceCamera.SetScaler(_localScale.Value);
            }
        }


        /// <summary>
        /// Stores the center object. When device input exists, it passes the center's
        /// transform.position to SetRootPosition once; this setter does not track later movement of
        /// the center. A null value is stored and nothing is forwarded.
        /// </summary>
        public GameObject centerGameObject
        {
            get { return _centerGameObject; }
            set
            {
                _centerGameObject = value;

                if (_deviceCamera == null || _centerGameObject == null)
                    return;

                _deviceCamera.SetRootPosition(_centerGameObject.transform.position);
            }
        }

        /// <summary>
        /// The getter returns the cached offset, or Vector3.zero if none was set. Outside third
        /// person, when no center object is set, the offset is only cached.
        /// </summary>
        public Vector3 theoryPosition
        {
            get { return _theoryPosition != null ? _theoryPosition.Value : new Vector3(); }
            set
            {
                _theoryPosition = value;

                if (_deviceCamera == null || !_theoryPosition.HasValue)
                    return;

                // In third person the offset becomes the local slider position. In first person the
                // root is placed at the center object plus the offset, as cameraType does, so setting
                // it again places it once more rather than moving it on. Example: center (0,1,0) and
                // offset (0,0.5,0) give (0,1.5,0) however often it is set.
                if (_cameraType == SRECameraType.ThirdPerson)
                {
                    _deviceCamera.SetSlider(_theoryPosition.Value, true);
                }
                else if (_centerGameObject != null)
                {
                    _deviceCamera.SetRootPosition(_centerGameObject.transform.position + _theoryPosition.Value);
                }
            }
        }

        /// <summary>
        /// Stores the type and then places the rig for it. Without device input only the field
        /// changes. Without a center object a warning is logged, and placement waits until this
        /// setter or the replay runs again with a center set.
        /// </summary>
        public SRECameraType cameraType
        {
            get
            {
                return _cameraType;
            }
            set
            {
                _cameraType = value;

                if (_deviceCamera == null)
                    return;

                if (_centerGameObject == null)
                {
                    UnityEngine.Debug.LogWarning("The center gameObject is empty so that the camera type cannot be set.");
                    return;
                }
                // First person sets the root to the center plus the offset, resets the slider to
                // local zero, and issues a level look along the center's forward. Example: center
                // (3,0,4), offset (0,1.6,0) and forward (0,0.6,0.8) give a root at (3,1.6,4) and a
                // look target of (3,1.6,4.8), if the root reads back where it was placed. The
                // forward's y is dropped.
                if (_cameraType == SRECameraType.FirstPerson)
                {
                    Vector3 initSliderPos = new Vector3(0, 0, 0 );
                    Vector3 theoryOffset = Vector3.zero;
                    if (_theoryPosition != null)
                        theoryOffset = _theoryPosition.Value;
                    _deviceCamera.SetRootPosition(_centerGameObject.transform.position + theoryOffset);
                    _deviceCamera.SetSlider(initSliderPos, true);
                    var forwardDir = _centerGameObject.transform.forward;

                    var _initRootPosition = _deviceCamera.GetRootPosition();

                    _deviceCamera.LookAt(new Vector3(_initRootPosition.x + forwardDir.x, _initRootPosition.y, _initRootPosition.z + forwardDir.z));
                }
                else
                {
                    // For any type other than FirstPerson, the root goes exactly to the center,
                    // and the theory offset (or zero) becomes the slider's local position.
                    // Example: offset (0,2,-5) puts the slider 2 up and 5 back along the root's
                    // local axes.
                    Vector3 initSliderPos = Vector3.zero;
                    if (_theoryPosition != null)
                        initSliderPos = _theoryPosition.Value;
                    _deviceCamera.SetRootPosition(_centerGameObject.transform.position,false);
                    _deviceCamera.SetSlider(initSliderPos, true);
                }
            }
        }

        /// <summary>
        /// Subscribes the replay to the device-init event at construction, so a rig created before
        /// the device input exists is configured when that event fires.
        /// </summary>
        public MinoLixCameraRig()
        {
            MinoLixInputListener.OnDeviceInitFinish += InitCameraRigOnCameraCreated;
        }

        /// <summary>
        /// The finalizer removes the same subscription; Destroy removes it too when device input
        /// exists.
        /// </summary>
        ~MinoLixCameraRig()
        {
            MinoLixInputListener.OnDeviceInitFinish -= InitCameraRigOnCameraCreated;
        }

        /// <summary>
        /// The camera object goes straight to the device input. With no device input the call is
        /// dropped and not cached, unlike the transform setters.
        /// </summary>
        public void SetCamera(UnityEngine.GameObject camera)
        {
            if (_deviceCamera == null)
                return;
            _deviceCamera.SetCamera(camera);
        }

        /// <summary>
        /// Remembers the transform for replay and clears any remembered point. The device LookAt
        /// receives the target's GameObject.
        /// </summary>
        public void LookAt(Transform target)
        {
            _lookAtPos = null;
            _lookAtTrans = target;
            if (_deviceCamera == null)
                return;
            _deviceCamera.LookAt(target.gameObject);
        }

        /// <summary>
        /// Remembers the fixed point for replay and clears any remembered transform.
        /// </summary>
        public void LookAt(Vector3 position)
        {
            _lookAtPos = position;
            _lookAtTrans = null;

            if (_deviceCamera == null)
                return;
            _deviceCamera.LookAt(position);
        }

        /// <summary>
        /// Adds upAxisValue to the local rotator x, rightAxisValue to y and forwardAxisValue to z.
        /// Example: local (10,90,0) with up 5 and right -30 becomes (15,60,0). Without device input
        /// nothing happens and nothing is cached.
        /// </summary>
        public void Rotate(float upAxisValue, float rightAxisValue, float forwardAxisValue = 0.0f)
        {
            if (_deviceCamera == null)
                return;

            var value1 = _deviceCamera.GetVector3Rotator(true).x + upAxisValue;
            var value2 = _deviceCamera.GetVector3Rotator(true).y + rightAxisValue;
            var value3 = _deviceCamera.GetVector3Rotator(true).z + forwardAxisValue;

            _deviceCamera.SetRotator(new Vector3(value1, value2, value3), true);
        }

        /// <summary>
        /// Moves the local slider by direct scaled by zoomValue, but not in first person. Example:
        /// slider (0,2,-5), direct (0,0,1) and zoomValue 2 give (0,2,-3). The result is not cached,
        /// so the replay does not restore it.
        /// </summary>
        public void Tranlate(Vector3 direct, float zoomValue)
        {
            if (_cameraType == SRECameraType.FirstPerson)
                return;
            if (_deviceCamera == null)
                return;
            _deviceCamera.GetSlider(true);
            Vector3 nextPos = _deviceCamera.GetSlider(true) + direct * zoomValue;
            _deviceCamera.SetSlider(nextPos, true);
        }

        /// <summary>
        /// The direction getters return Vector3.zero, not a unit vector, while no device input
        /// exists.
        /// </summary>
        public Vector3 GetForwardDir()
        {
            if (_deviceCamera == null)
                return new Vector3();
            return _deviceCamera.GetForwardDir();
        }

        public Vector3 GetRightDir()
        {
            if (_deviceCamera == null)
                return new Vector3();
            return _deviceCamera.GetRightDir();
        }

        public Vector3 GetUpDir()
        {
            if (_deviceCamera == null)
                return new Vector3();
            return _deviceCamera.GetUpDir();
        }

        /// <summary>
        /// Calls the device input's Destroy(true) and unsubscribes the replay. With no device input
        /// it returns before doing either.
        /// </summary>
        public void Destroy()
        {
            if (_deviceCamera == null)
                return;
            _deviceCamera.Destroy(true);
            MinoLixInputListener.OnDeviceInitFinish -= InitCameraRigOnCameraCreated;
        }

        #region CharacterController
        /// <summary>
        /// On first use once device input exists, creates an ISRTransformCharacterController from
        /// SRCameraModuleFacade's factory, binds it to the device CameraGameObject and enables it.
        /// Before the device input exists it returns null and tries again on the next access. A
        /// controller set through SetCharacterController is returned as is.
        /// </summary>
        private ISRCharacterController curCharacterController
        {
            get
            {
                if (_characterCtrl == null)
                {
                    if (SRVLInputManager.deviceMainInput == null)
                        return null;
                    _characterCtrl = SRCameraModuleFacade.characterControllerFactory.CreateCharacterController<ISRTransformCharacterController>();
                    _characterCtrl.SetControlObject(SRVLInputManager.deviceMainInput.CameraGameObject);
                    _characterCtrl.enabled = true;
                }

                return _characterCtrl;
            }
        }

        /// <summary>
        /// Reading or writing this may create the controller as a side effect. With no controller
        /// available, the getter gives false and the setter does nothing.
        /// </summary>
        public bool enableCharacterController
        {
            get { return curCharacterController != null ? curCharacterController.enabled : false; }
            set
            {
                if (curCharacterController == null)
                    return;
                curCharacterController.enabled = value;
            }
        }

        public ISRCharacterController characterController
        {
            get { return curCharacterController; }
        }

        /// <summary>
        /// Replaces the current controller; a null argument is ignored and the old controller
        /// stays.
        /// </summary>
        public void SetCharacterController(ISRCharacterController ctrl)
        {
            if (ctrl == null)
                return;

            // A controller with no control object gets bound to the device camera when it exists.
            if (ctrl.gameObject == null && SRVLInputManager.deviceMainInput != null)
                ctrl.SetControlObject(SRVLInputManager.deviceMainInput.CameraGameObject);

            _characterCtrl = ctrl;
        }

        /// <summary>
        /// Passes the motion to the controller only in first person; in other camera types, or with
        /// no controller, the motion is dropped.
        /// </summary>
        public void Move(Vector3 motion)
        {
            if (_cameraType == SRECameraType.FirstPerson &&
                curCharacterController != null)
            {
                curCharacterController.Move(motion);
            }
        }
        #endregion
        
        /// <summary>
        /// Each call applies one step of the freeze from the camera's current local position, so it
        /// must be called repeatedly to keep up with camera motion.
        /// </summary>
        public void Process()
        {
            ToFreezePosOffset();
        }

        /// <summary>
        /// Sets the local slider to the negated selected axes of the camera's local position and to
        /// zero on the other axes. Example: camera local (0.2,1.6,-0.1) with XZ gives slider
        /// (-0.2,0,0.1). It does nothing without device input, while IsHMDMount is false, or for
        /// DEFAULT.
        /// </summary>
        private void ToFreezePosOffset()
        {
            if (_deviceCamera == null || !_deviceCamera.IsHMDMount)
                return;

            var cameraPos = _deviceCamera.CameraComponent.transform.localPosition;
            Vector3 sliderPos = new Vector3();

            switch (_freezePosOffset)
            {
                case SRFreezePosOffset.X:
                    sliderPos = new Vector3(-cameraPos.x, 0, 0);
                    _deviceCamera.SetSlider(sliderPos, true);
                    break;
                case SRFreezePosOffset.Y:
                    sliderPos = new Vector3(0, -cameraPos.y, 0);
                    _deviceCamera.SetSlider(sliderPos, true);
                    break;
                case SRFreezePosOffset.Z:
                    sliderPos = new Vector3(0, 0, -cameraPos.z);
                    _deviceCamera.SetSlider(sliderPos, true);
                    break;
                case SRFreezePosOffset.XY:
                    sliderPos = new Vector3(-cameraPos.x, -cameraPos.y, 0);
                    _deviceCamera.SetSlider(sliderPos, true);
                    break;
                case SRFreezePosOffset.XZ:
                    sliderPos = new Vector3(-cameraPos.x, 0, -cameraPos.z);
                    _deviceCamera.SetSlider(sliderPos, true);
                    break;
                case SRFreezePosOffset.YZ:
                    sliderPos = new Vector3(0, -cameraPos.y, -cameraPos.z);
                    _deviceCamera.SetSlider(sliderPos, true);
                    break;

                case SRFreezePosOffset.XYZ:
                    sliderPos = -cameraPos;
                    _deviceCamera.SetSlider(sliderPos, true);
                    break;

                case SRFreezePosOffset.DEFAULT:
                    break;
                // Any value outside the listed cases throws, for example an enum value cast from
                // an out-of-range int.
                default:
                    throw new Exception("Unknown lock type!");
            }
        }

        /// <summary>
        /// Resets the device CameraGameObject through SRHelper.Reset, then replays the cached state
        /// through the public setters so each one forwards to the device now present. The setters
        /// store the same values again, so the caches are unchanged by the replay.
        /// </summary>
        private void InitCameraRigOnCameraCreated()
        {
            if (_deviceCamera == null)
                return;
            SRHelper.Reset(_deviceCamera.CameraGameObject);

            enable = _enable;
            // cameraType places the rig only when a center object was already set. It runs before
            // the cached transform values, so any cached root, slider or rotator value replayed
            // below overrides that placement.
            cameraType = _cameraType;
            // centerGameObject moves the root to the center's own position. This undoes a
            // first-person offset just applied, until theoryPosition is replayed.
            if (_centerGameObject != null)
                centerGameObject = _centerGameObject;

            // The replay follows this fixed order, not the order in which the setters were called.
            // Later lines win on the same part: rotaterRotation over rotaterEulerAngles, and local
            // values over world ones.
            if (_rootPosition != null)
                rootPosition = _rootPosition.Value;
            if (_sliderPostion != null)
                sliderPostion = _sliderPostion.Value;
            if (_rotaterEulerAngles != null)
                rotaterEulerAngles = _rotaterEulerAngles.Value;
            if (_rotaterRotation != null)
                rotaterRotation = _rotaterRotation.Value;

            if (_rootLocalPosition != null)
                rootLocalPosition = _rootLocalPosition.Value;
            if (_sliderLocalPostion != null)
                sliderLocalPostion = _sliderLocalPostion.Value;
            if (_rotaterLocalEulerAngles != null)
                rotaterLocalEulerAngles = _rotaterLocalEulerAngles.Value;
            if (_rotaterLocalRotation != null)
                rotaterLocalRotation = _rotaterLocalRotation.Value;
            if (_localScale != null)
                localScale = _localScale.Value;

            // The theory offset is replayed here again after the camera type and center object. In
            // first person it places the root at the center object plus the offset.
            if (_theoryPosition != null)
                theoryPosition = _theoryPosition.Value;

            // The look is reissued last, after every position change above.
            if (_lookAtPos != null)
                LookAt(_lookAtPos.Value);
            if (_lookAtTrans != null)
                LookAt(_lookAtTrans);
        }

        #region obsolete function
        /// <summary>
        /// Same reads, writes and cache field as sliderPostion, so a value set here is replayed
        /// through sliderPostion.
        /// </summary>
        [System.Obsolete]
        public Vector3 cameraPosition
        {
            get { return _deviceCamera != null ? _deviceCamera.GetSlider(false) : new Vector3(); }
            set
            {
                _sliderPostion = value;

                if (_deviceCamera == null || !_sliderPostion.HasValue)
                    return;

                _deviceCamera.SetSlider(_sliderPostion.Value, false);
            }
        }

        [System.Obsolete]
        public Vector3 localPosition
        {
            get { return _deviceCamera != null ? _deviceCamera.GetSlider(true) : new Vector3(); }
            set
            {
                _rootLocalPosition = value;

                if (_deviceCamera == null || !_rootLocalPosition.HasValue)
                    return;

                _deviceCamera.SetSlider(_rootLocalPosition.Value, true);
            }
        }

        /// <summary>
        /// Same reads, writes and cache field as rootPosition.
        /// </summary>
        [System.Obsolete]
        public Vector3 position
        {
            get { return _deviceCamera != null ? _deviceCamera.GetRootPosition(false) : new Vector3(); }
            set
            {
                _rootPosition = value;

                if (_deviceCamera == null || !_rootPosition.HasValue)
                    return;

                _deviceCamera.SetRootPosition(_rootPosition.Value, false);
            }
        }

        /// <summary>
        /// Same reads, writes and cache field as rotaterEulerAngles.
        /// </summary>
        [System.Obsolete]
        public Vector3 eulerAngles
        {
            get { return _deviceCamera != null ? _deviceCamera.GetVector3Rotator(false) : new Vector3(); }
            set
            {
                _rotaterEulerAngles = value;

                if (_deviceCamera == null || !_rotaterEulerAngles.HasValue)
                    return;

                _deviceCamera.SetRotator(_rotaterEulerAngles.Value, false);
            }
        }

        /// <summary>
        /// Same reads, writes and cache field as rotaterRotation.
        /// </summary>
        [System.Obsolete]
        public Quaternion rotation
        {
            get { return _deviceCamera != null ? _deviceCamera.GetQuaternionRotator(false) : new Quaternion(); }
            set
            {
                _rotaterRotation = value;

                if (_deviceCamera == null || !_rotaterRotation.HasValue)
                    return;

                _deviceCamera.SetRotator(_rotaterRotation.Value, false);
            }
        }

        /// <summary>
        /// Same reads, writes and cache field as sliderLocalPostion.
        /// </summary>
        [System.Obsolete]
        public Vector3 cameraLocalPosition
        {
            get { return _deviceCamera != null ? _deviceCamera.GetSlider(true) : new Vector3(); }
            set
            {
                _sliderLocalPostion = value;

                if (_deviceCamera == null || !_sliderLocalPostion.HasValue)
                    return;

                _deviceCamera.SetSlider(_sliderLocalPostion.Value, true);
            }
        }

        /// <summary>
        /// Same reads, writes and cache field as rotaterLocalEulerAngles.
        /// </summary>
        [System.Obsolete]
        public Vector3 localEulerAngles
        {
            get { return _deviceCamera != null ? _deviceCamera.GetVector3Rotator(true) : new Vector3(); }
            set
            {
                _rotaterLocalEulerAngles = value;
                if (_deviceCamera == null || !_rotaterLocalEulerAngles.HasValue)
                    return;

                _deviceCamera.SetRotator(_rotaterLocalEulerAngles.Value, true);
            }
        }

        /// <summary>
        /// Same reads, writes and cache field as rotaterLocalRotation.
        /// </summary>
        [System.Obsolete]
        public Quaternion localRotation
        {
            get { return _deviceCamera != null ? _deviceCamera.GetQuaternionRotator(true) : new Quaternion(); }
            set
            {
                _rotaterLocalRotation = value;

                if (_deviceCamera == null || !_rotaterLocalRotation.HasValue)
                    return;

                _deviceCamera.SetRotator(_rotaterLocalRotation.Value, true);
            }
        }
        #endregion
    }
}
