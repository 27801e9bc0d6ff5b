/*
 * Moves the camera rig so it views a chosen world point from a set distance, either at once or as
 * an eased animation. Callers set the target, distance and easing, then call StartFocus. With
 * animation on, StartFocus works out the end point and tweens the shared MoveObject from the
 * camera's position to it through a lazily built action player. The start, update and finish
 * callbacks then copy each step of MoveObject's movement onto the rig's root position.
 * _behaviourState stays ANIMATIONPLAYING from Play until the finish callback or StopFocus sets it
 * back to IDLE.
 */
using SRRpgCameraControlLib;
using System;
using System.Collections.Generic;
using UnityEngine;

//
// 镜头动画：瞄准某个位置
//
namespace SRRpgCameraControlLib
{
    [Autofac.Register(typeof(ISRCameraFocus), Key = "Default")]
    class SRCameraFocus : SRCameraActionBase, ISRCameraFocus
    {
        /// <summary>
        /// Animation length handed to the action player; it is used only when SetAnimation has
        /// accepted an easing type.
        /// </summary>
        private float _duringTime = 2f;

        private Ease _animationType;

        private bool _isNeedAnimation;

        /// <summary>
        /// Last position of MoveObject (or the camera) seen by the callbacks; each callback moves
        /// the rig by the difference from it, so it must be reset before a new animation starts.
        /// </summary>
        private Vector3 currentPos;

        /// <summary>
        /// World point to focus on; null means no target, and TargetPoint then falls back to the
        /// camera's own position.
        /// </summary>
        private Vector3? _targetPoint;

        private float _focusDistance = 5f;

        private ICameraActionPreformance _cameraAction = null;
        private int _actionId = 0;

        /// <summary>
        /// One GameObject shared by every instance and created on first access; it is the object
        /// the action tweens, and the focus raycast skips it.
        /// </summary>
        private static GameObject _moveObject;
        public static GameObject MoveObject
        {
            get
            {
                if (_moveObject == null)
                {
                    _moveObject = new GameObject("SRMOVEOBJ");
                }
                return _moveObject;
            }
        }

        /// <summary>
        /// Built on first read: it wires the three callbacks and registers a player whose id
        /// StartFocus and StopFocus use to find it, so _actionId stays 0 until then.
        /// </summary>
        private ICameraActionPreformance CameraAction 
        {
            get
            {
                if(_cameraAction == null)
                {
                    _cameraAction = SRCameraActionFactoryMgr.CreatActionPerformanceInstance<ICameraActionPreformance>() as ICameraActionPreformance;
                    if (_cameraAction != null)
                    {
                        _cameraAction.OnStartAction(new ActionCallBack(OnStartAction));
                        _cameraAction.OnUpdateAction(new ActionCallBack(OnUpdateAction));
                        _cameraAction.OnFinishAction(new ActionCallBack(OnFinishAction));
                        
                        _actionId = SRCameraActionFactoryMgr.CreateCameraActionPlayer(_cameraAction);
                    }
                }
                return _cameraAction;
            }
        }

        /// <summary>
        /// Camera position that views the target from _focusDistance back along the rig's forward
        /// direction: target (0,0,10), forward (0,0,1) and distance 5 give (0,0,5).
        /// </summary>
        private Vector3 TargetPoint
        {
            get
            {
                if(_targetPoint != null)
                {
                    return (Vector3)_targetPoint - _cameraRig.GetForwardDir() * _focusDistance;
                }  
                return this._cameraRig.camera.gameObject.transform.position;
            }
        }

        /// <summary>
        /// type is checked against the values defined in Ease; an undefined value turns animation
        /// off and leaves the previous easing and duration in place.
        /// </summary>
        public void SetAnimation(int type, float duringTime)
        {
            _isNeedAnimation = System.Enum.IsDefined(typeof(Ease), type);
            if (_isNeedAnimation)
            {
                _animationType = (Ease)type;
                _duringTime = duringTime;
            }
        }

        public void SetTargetPoint(Vector3? pos)
        {
            _targetPoint = pos;
        }

        public void SetFocusDistance(float distance)
        {
            if (distance <= 0)
            {
                Debug.LogWarning("设置聚焦距离不得为0或负数");
                return;
            }
            _focusDistance = distance;
        }

        public void StartFocus()
        {
            // Returns early while no camera control is active or one is already animating, so a
            // second call cannot start an overlapping tween.
            if(SRCameraModuleFacade.cameraControlManager.curCameraControl == null
                || SRCameraModuleFacade.cameraControlManager.curCameraControl.cameraBehaviourState == SRCameraBehaviourState.ANIMATIONPLAYING)
            {
                return;
            }

            if (_cameraRig == null || _cameraRig.camera == null)
            {
                return;
            }

            // Without animation the rig root jumps straight to TargetPoint, which is the camera's
            // current position when there is no target.
            if (!_isNeedAnimation)
            {
                _cameraRig.rootPosition = TargetPoint;
                return;
            }

            currentPos = _cameraRig.camera.gameObject.transform.position;

            if (_targetPoint == null)
            {
                return;
            }

            // The ray starts at the target and points back toward TargetPoint, against the rig's
            // forward direction, for exactly the focus distance. The nearest collider between the
            // target and the desired camera spot therefore becomes the end point.
            Vector3 direction = Vector3.Normalize(TargetPoint - (Vector3)_targetPoint);
            Vector3 sourcePoint = (Vector3)_targetPoint;
            float distance = _focusDistance;
            RaycastHit[] hits = Physics.RaycastAll(new Ray() { direction = direction, origin = sourcePoint }, distance);
            Vector3 movedPos = Vector3.zero;
            if (hits.Length != 0)
            {
                // Walks all the hits, skipping the shared move object, and takes the nearest
                // other collider.
                float nearest = float.MaxValue;
                for(int i = hits.Length - 1; i >= 0 ;i--)
                {
                    if(hits[i].collider.gameObject != MoveObject && hits[i].distance < nearest)
                    {
                        nearest = hits[i].distance;
                        movedPos = hits[i].point;
                    }
                }
            }
            else
            {
                movedPos = this.TargetPoint;
            }
            // Skips the animation when the camera already sits at the end point.
            if(Vector3.Distance(currentPos, movedPos) <= 0.000001)
            {
                return;
            }
            
            CameraAction.SetTarget(MoveObject, new System.Collections.Generic.List<Vector3>() { currentPos, movedPos }, _duringTime).SetEase(_animationType);
            // MoveObject starts from the camera's transform, matching currentPos, so the first
            // delta is measured from where the camera is.
            MoveObject.transform.position = this._cameraRig.camera.transform.position;
            MoveObject.transform.rotation = this._cameraRig.camera.transform.rotation;
            MoveObject.transform.localScale = this._cameraRig.camera.transform.localScale;

            SRCameraActionFactoryMgr.GetCameraActionPlayer(_actionId).Play();
            _behaviourState = SRCameraBehaviourState.ANIMATIONPLAYING;
        }

        public void StopFocus()
        {
            SRCameraActionFactoryMgr.GetCameraActionPlayer(_actionId).Stop();
            _behaviourState = SRCameraBehaviourState.IDLE;
        }

        /// <summary>
        /// Focus is driven only by StartFocus and the action callbacks; there is no per-frame work.
        /// </summary>
        public override void Process()
        {
        }

        void OnStartAction()
        {
            _behaviourState = SRCameraBehaviourState.ANIMATIONPLAYING;
            MoveObject.transform.position = this._cameraRig.camera.transform.position;
            currentPos = MoveObject.transform.position;
        }
        /// <summary>
        /// Applies only the step since the last callback, so the rig moves relative to wherever it
        /// is: MoveObject going from (0,0,0) to (0,0,0.5) adds (0,0,0.5) to rootPosition.
        /// </summary>
        void OnUpdateAction()
        {
            Vector3 dPos = MoveObject.transform.position - currentPos;
            this._cameraRig.rootPosition += dPos;
            currentPos = MoveObject.transform.position;
        }
        /// <summary>
        /// Applies the last step before marking the rig idle, so the final part of the movement is
        /// not lost.
        /// </summary>
        void OnFinishAction()
        {
            Vector3 dPos = MoveObject.transform.position - currentPos;
            this._cameraRig.rootPosition += dPos;
            currentPos = MoveObject.transform.position;

            _behaviourState = SRCameraBehaviourState.IDLE;
        }
    }
}
