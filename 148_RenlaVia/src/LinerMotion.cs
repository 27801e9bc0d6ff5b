using UnityEngine;
using RenlaVia.LinkedFrames;

namespace RenlaVia
{
    /// <summary>
    /// Integrates straight-line motion. Each Update reads the resultant force from the owner's
    /// force analysis, derives acceleration, advances velocity over dt, then re-reads the cached
    /// position from the transform and passes the displacement to each child. SetPosition moves the
    /// transform, and StopMotion halts updates. Every change to the cached position fires
    /// OnPositionChangedEvent with the delta.
    /// </summary>
    public class LinerMotion : ForceMotion
    {

        protected Vector3 _position = Vector3.zero;
        protected Vector3 _lineVelocity = Vector3.zero;
        protected Vector3 _acceleration = Vector3.zero;
        protected Transform _transform;
        protected ForceAnalysis _forceAnalysis;

        private bool _enable = true;

        public override Vector3 GetAcceleration()
        {
            return _acceleration;
        }

        public override Vector3 GetVelocity()
        {
            return _lineVelocity;
        }

        public override Vector3 GetPosition()
        {
            return _position;
        }

        private void UpdatePosition(Vector3 positon)
        {
            if (_position != positon)
            {
                // The listener gets the new position minus the old one, before the field is
                // overwritten.
                if (OnPositionChangedEvent != null)
                {
                    OnPositionChangedEvent.Invoke(positon - _position);
                }

                this._position = positon;
            }
        }

        /// <summary>
        /// The cache is updated first; the transform is then translated by the difference in world
        /// space so that it ends at the given position.
        /// </summary>
        internal override void SetPosition(Vector3 position)
        {
            // 修改_position
            UpdatePosition(position);
            // 重置位置
            _transform.Translate(_position - _transform.position, Space.World);
        }

        internal override void SetVelocity(Vector3 velocity)
        {
            this._lineVelocity = velocity;
        }

        internal override void SetAcceleration(Vector3 acceleration)
        {
            this._acceleration = acceleration;
        }

        /// <summary>
        /// OnInit needs the owner's Unity object, and it seeds the cache from its transform.
        /// </summary>
        internal override void OnInit()
        {
            _transform = Owner.UnityObject.transform;
            UpdatePosition(_transform.position);
            _forceAnalysis = Owner.GetForceAnalysis();
        }

        internal override void StopMotion()
        {
            _lineVelocity = Vector3.zero;
            _acceleration = Vector3.zero;
            // Clearing _enable makes Update return immediately afterwards.
            _enable = false;
        }

        internal void SetMoveDistance(Vector3 moveDistance)
        {
            UpdatePosition(_transform.position);

            // 子对象
            foreach (var childr in Owner.GetChildren())
            {
                // Each child is assumed to carry LinerMotion, so the call recurses down the
                // hierarchy.
                childr.GetComponent<LinerMotion>().SetMoveDistance(moveDistance);
            }
        }


        internal override void Update(float dt)
        {
            if (!_enable)
            {
                return;
            }
            // 获取受力分析生成的合力
            Vector3 finalForce = _forceAnalysis.GetFinalForce();

            Vector3 distance = Vector3.zero;
            // Constant-acceleration step. For example, with v = (2,0,0), a = (0,-9.81,0) and dt =
            // 0.1, the displacement is (0.2,-0.049,0) and v becomes (2,-0.981,0).
            if (finalForce != Vector3.zero)
            {
                // 根据合力计算加速度
                _acceleration = CalculateLineAcceleration(finalForce);
                // 计算物体运动距离
                distance = this._lineVelocity * dt + _acceleration * dt * dt / 2;
                // 更新速度
                _lineVelocity += _acceleration * dt;
            }
            else
            {
                distance = this._lineVelocity * dt;
            }

            // With no displacement, both the position re-sync and the propagation to children are
            // skipped.
            if (distance == Vector3.zero)
            {
                return;
            }

            UpdatePosition(_transform.position);

            // 子对象
            foreach (var childr in Owner.GetChildren())
            {
                childr.GetComponent<LinerMotion>().SetMoveDistance(distance);
            }
        }
    }
}
