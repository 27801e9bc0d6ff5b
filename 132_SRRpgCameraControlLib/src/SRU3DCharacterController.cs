/*
 * Wraps Unity's CharacterController for a GameObject. Every setter stores its value in a field and
 * also writes it to the component when one is attached. Every getter reads the component instead,
 * returning 0, zero or false when there is none. SetControlObject finds or adds the component and
 * pushes all stored values onto it. Settings made before attaching therefore take effect then,
 * though they read back as defaults until it runs.
 */
using System;
using UnityEngine;

namespace SRRpgCameraControlLib
{
    [global::Autofac.Register(Singleton = false)]
    class SRU3DCharacterController : ISRU3DCharacterController
    {
        private System.Boolean _enabled = true;
        private UnityEngine.CharacterController _characterCtrl;
        public System.Type type
        {
            get { return typeof(ISRU3DCharacterController); }
        }
        /// <summary>
        /// Reads false while no component is attached, even though _enabled starts true; the stored
        /// value is applied on attach.
        /// </summary>
        public System.Boolean enabled 
        { 
            get 
            {
                if (_characterCtrl == null)
                    return false;
                return _characterCtrl.enabled;
            }
            set
            {
                _enabled = value;
                if (_characterCtrl == null)
                    return;
                _characterCtrl.enabled = _enabled; 
            }
        }
        private GameObject _ctrlGo;
        public GameObject gameObject
        {
            get
            {
                return _ctrlGo;
            }
        }

        public System.Single slopeLimit
        {
            get
            {
                if (_characterCtrl == null)
                    return 0;
                return _characterCtrl.slopeLimit;
            }
            set
            {
                _slopeLimit = value;
                if (_characterCtrl == null)
                    return;
                _characterCtrl.slopeLimit = _slopeLimit;
            }
        }
        private float _slopeLimit = 45;

        public Vector3 center
        {
            get
            {
                if (_characterCtrl == null)
                    return UnityEngine.Vector3.zero;
                return _characterCtrl.center;
            }
            set
            {
                _center = value;
                if (_characterCtrl == null)
                    return;
                _characterCtrl.center = _center;
            }
        }
        private Vector3 _center = new Vector3(0, 0, 0);

        public System.Single height
        {
            get 
            {
                if (_characterCtrl == null)
                    return 0;
                return _characterCtrl.height; 
            }
            set
            {
                _height = value;
                if (_characterCtrl == null)
                    return;
                _characterCtrl.height = _height; 
            }
        }
        private float _height = 1.0f;

        public float minMoveDistance
        {
            get
            {
                if (_characterCtrl == null)
                    return 0;
                return _characterCtrl.minMoveDistance; 
            }
            set 
            {
                _minMoveDistance = value;
                if (_characterCtrl == null)
                    return;
                _characterCtrl.minMoveDistance = _minMoveDistance; 
            }
        }
        private float _minMoveDistance = 0.001f;

        public float radius
        {
            get 
            {
                if (_characterCtrl == null)
                    return 0;
                return _characterCtrl.radius; 
            }
            set 
            {
                _radius = value;
                if (_characterCtrl == null)
                    return;
                _characterCtrl.radius = _radius; 
            }
        }
        private float _radius = 0.5f;

        public float skinWidth
        {
            get 
            {
                if (_characterCtrl == null)
                    return 0;
                return _characterCtrl.skinWidth;
            }
            set 
            {
                _skinWidth = value;
                if (_characterCtrl == null)
                    return;
                _characterCtrl.skinWidth = _skinWidth; 
            }
        }
        private float _skinWidth = 0.08f;
        public float stepOffset
        {
            get
            {
                if (_characterCtrl == null)
                    return 0;
                return _characterCtrl.stepOffset;
            }
            set
            {
                _stepOffset = value;
                if (_characterCtrl == null)
                    return;
                _characterCtrl.stepOffset = _stepOffset; 
            }
        }
        private float _stepOffset = 0.3f;

        /// <summary>
        /// Motion goes to CharacterController.Move, which resolves collisions itself; with no
        /// component attached the call is ignored.
        /// </summary>
        public void Move(Vector3 motion)
        {
            if (_characterCtrl == null)
                return;
            _characterCtrl.Move(motion);
        }
        public void SetControlObject(GameObject gObject)
        {
            // A null object is ignored and the current object stays attached.
            if(gObject == null)
                return;
            // When switching away from an object whose component this instance added, that
            // component is removed again. A component that was already on the old object is left
            // in place.
            if (_ctrlGo != null && _ctrlGo != gObject && _blSelfCreate )
            {
                UnityEngine.Component.Destroy(_ctrlGo.GetComponent<UnityEngine.CharacterController>());
                _blSelfCreate = false;
            }
            _ctrlGo = gObject;
            _characterCtrl = gObject.GetComponent<UnityEngine.CharacterController>();
            // _blSelfCreate records that the component was added here, which decides whether a
            // later switch of objects removes it.
            if (_characterCtrl == null)
            {
                _characterCtrl = gObject.AddComponent<UnityEngine.CharacterController>();
                _blSelfCreate = true;
            }
            _characterCtrl.enabled = _enabled;
            _characterCtrl.slopeLimit = _slopeLimit;
            _characterCtrl.center = _center;
            _characterCtrl.height = _height;
            _characterCtrl.minMoveDistance = _minMoveDistance;
            _characterCtrl.radius = _radius;
            _characterCtrl.skinWidth = _skinWidth;
            // Step offset is clamped to height, so stepOffset 0.3 with height 0.2 is written as
            // 0.2; the stepOffset setter writes its value unclamped.
            _characterCtrl.stepOffset = _stepOffset > _height ? _height : _stepOffset;
        }
        private bool _blSelfCreate = false;
        /// <summary>
        /// Destroys the component whether or not this instance added it, and clears the
        /// self-created flag.
        /// </summary>
        public void Destroy()
        {
            Component.Destroy(_characterCtrl);
            _blSelfCreate = false;
        }
    }
}
