/*
 * Moves a plain GameObject by a motion vector and stops it short of obstacles. Move casts one ray
 * along the motion. When something lies within the step plus radius, it places the object radius
 * back from the hit point along the ray; otherwise it moves the full step. Nothing happens until
 * SetControlObject supplies an object, nor while enabled is false.
 */
using System;
using UnityEngine;

namespace SRRpgCameraControlLib
{
    [Autofac.Register(Singleton = false)]
    class SRTransformCharacterController : ISRTransformCharacterController
    {
        private System.Boolean _enabled = true;
        public System.Type type
        {
            get { return typeof(ISRTransformCharacterController); }
        }
        public System.Boolean enabled 
        { 
            get 
            { 
                return _enabled; 
            }
            set 
            {
                _enabled = value;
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
        private float _radius = 1;
        /// <summary>
        /// 相机半径
        /// </summary>
        public float radius
        {
            get
            {
                return _radius;
            }
            set
            {
                _radius = value;
            }
        }
        /// <summary>
        /// -1 sets every bit, so the ray tests all layers until a mask is set.
        /// </summary>
        private LayerMask _layermask = -1;
        /// <summary>
        /// 范围Layer
        /// </summary>
        public LayerMask layerMask
        {
            get
            {
                return _layermask;
            }
            set
            {
                _layermask = value;
            }
        }

        public void Move(Vector3 motion)
        {
            // A new instance starts enabled, but one obtained through the factory arrives disabled
            // and must be enabled before motion is applied.
            if (_ctrlGo == null || !_enabled)
                return;

            //计算出应该到达的位置
            Vector3 motionPosition = _ctrlGo.transform.position + motion;
            //向目标发射射线
            Vector3 motionDir = motion.normalized;
            float motionDistance = Vector3.Magnitude(motion);
            // The ray reaches radius beyond the step end, so an obstacle closer than radius to
            // the current position or to the target position is detected and backed off from.
            motionDistance += _radius;
            Ray ray = new Ray() { origin = _ctrlGo.transform.position, direction = motionDir };
            RaycastHit hit;
            // Example: object at z 0, motion (0,0,2), radius 1, wall at z 2.5: the ray of length 3
            // hits, and the object ends at z 1.5 instead of 2.
            if (Physics.Raycast(ray, out hit, motionDistance, _layermask))
            {
                Vector3 hitPos = hit.point;
                Vector3 hitDir = Vector3.Normalize(_ctrlGo.transform.position - hitPos);
                _ctrlGo.transform.position = hitPos + hitDir * _radius;
            }
            else
            { 
                _ctrlGo.transform.position = motionPosition;
            }
        }
        public void SetControlObject(GameObject gObject)
        {
            _ctrlGo = gObject;
        }
        public void Destroy()
        {
        }
    }
}
