/*
 * Moves the camera along a point path over a duration with easing, and aims the rig at
 * FocusPosition on every Process. SetGlobalPath treats the points as world positions. SetLocalPath
 * treats them as offsets along the target's right, up and forward axes, worked out again each
 * frame so that the path follows a moving target. Both reset the timer and the cached length.
 * StartMove fires OnStartAction and sets Start. When the timer passes the duration, Process fires
 * OnFinishAction, then Finsh resets the timer and sets Stop. This class keeps its own status and
 * length fields rather than the base class's.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SRRpgCameraControlLib
{
    [Autofac.Register(typeof(ISRCameraOrbitAction), "Default")]
    internal class SRCameraOrbitAction : SRCameraFollowActionBase, ISRCameraOrbitAction
    {
        protected MoveStatus m_moveStatus = MoveStatus.Stop;
        protected MoveCoordinate m_moveCoordinate;

        protected List<Vector3> m_paths = new List<Vector3>();
        protected float m_duringtime = 6;
        protected float timer;
        protected float m_lenth;
        protected Ease m_easeType { get; set; } = Ease.Linear;
        protected float Lenth
        {
            get
            {
                if (m_lenth == 0)
                {
                    m_lenth = PointManager.GetLength(m_paths);
                }
                return m_lenth;
            }
        }

        public enum MoveCoordinate
        {
            Global,
            Local
        }

        public Action OnStartAction { get; set; }
        public Action OnUpdateAction { get; set; }
        public Action OnFinishAction { get; set; }

        public void SetGlobalPath(List<Vector3> globalPos, float duringTime, Ease animationType = Ease.Unset)
        {
            // When a different list is passed, the previously stored list is emptied before it is
            // replaced, which also affects any caller still holding it. Passing the same list
            // keeps its contents.
            if (!ReferenceEquals(m_paths, globalPos)) m_paths.Clear();
            timer = 0;
            m_paths = globalPos;
            m_lenth = 0;
            m_duringtime = duringTime;
            // The default Unset ease is handled by the default case of PointManager.Evaluate.
            m_easeType = animationType;
            m_moveCoordinate = MoveCoordinate.Global;
        }

        public void SetLocalPath(List<Vector3> localPos, float duringTime, Ease animationType = Ease.Unset)
        {
            if (!ReferenceEquals(m_paths, localPos)) m_paths.Clear();
            timer = 0;
            m_paths = localPos;
            m_lenth = 0;
            m_duringtime = duringTime;
            m_easeType = animationType;
            m_moveCoordinate = MoveCoordinate.Local;
        }

        public void StartMove()
        {
            StartAction();
            m_moveStatus = MoveStatus.Start;
        }
        public void StopMove()
        {
            m_moveStatus = MoveStatus.Stop;
        }

        public override void Process()
        {
            if (EnableProcess())
            {
                timer += Time.deltaTime;
                SetTargetPosition(this.GetpointAtOne(timer, m_duringtime, this.m_easeType));
                UpdateAction();
                // The finishing frame has already been placed on the last point, because
                // GetpointAtOne returns it once timer reaches the duration.
                if (timer > m_duringtime)
                {
                    FinishAction();
                    Finsh();
                }
            }
            // This runs even while stopped, so _cameraRig and _followTarget must be set before
            // Process is called.
            _cameraRig.LookAt(FocusPosition);
        }

        private Vector3 GetpointAtOne(float timer, float duringtime, Ease ease)
        {
            if (duringtime <= 0) return GetPositionByOffset(m_paths[0]);
            if (timer / duringtime >= 1f) return GetPositionByOffset(m_paths[m_paths.Count - 1]);

            float total = 0;
            Vector3 start = Vector3.zero;
            Vector3 end = Vector3.zero;
            // Lengths are measured between the stored points, before GetPositionByOffset turns
            // local offsets into world positions.
            float tdistance = PointManager.Evaluate(ease, timer, duringtime) * Lenth;
            float distance = 0;
            for (int i = 0; i < (m_paths.Count - 1); ++i)
            {
                var t_betweenDistance = Vector3.Distance(m_paths[i], m_paths[i + 1]);
                total += t_betweenDistance;
                // Example: for the offsets (0,0,0),(3,0,0),(3,4,0) with a tdistance of 3.5, the
                // second segment is chosen 0.5 from its start. Its ends are converted first, then
                // the point is placed along them.
                if (tdistance < total)
                {
                    start = GetPositionByOffset(m_paths[i]);
                    end = GetPositionByOffset(m_paths[i + 1]);
                    distance = tdistance - (total - t_betweenDistance);
                    break;
                }
            }
            if (tdistance >= total) return GetPositionByOffset(m_paths[m_paths.Count - 1]);
            return PointManager.GetCustomPoint(start, end, distance);
        }

        public Vector3 GetPositionByOffset(Vector3 offset)
        {
            Transform target = _followTarget.transform;
            // Global mode, or a target with no transform, uses the point as it is.
            if (target == null || m_moveCoordinate == MoveCoordinate.Global)
            {
                return offset;
            }
            Vector3 foward = _followTarget.GetForwardDir();
            Vector3 right = _followTarget.GetRightDir();
            Vector3 up = _followTarget.GetUpDir();

            // Example: the offset (0,1,-2) lands 1 unit along the target's up axis and 2 units
            // against its forward axis from the target's current position.
            return target.position + right * offset.x + offset.z * foward + up * offset.y;
        }

        protected void SetTargetPosition(Vector3 pos)
        {
            _cameraRig.camera.transform.position = pos;
        }

        protected bool EnableProcess()
        {
            return m_moveStatus == MoveStatus.Continue || m_moveStatus == MoveStatus.Start;
        }

        protected void Finsh()
        {
            // Resetting the timer lets a later StartMove replay the path from its start.
            timer = 0;
            m_moveStatus = MoveStatus.Stop;
        }
        private void StartAction()
        {
            this.OnStartAction?.Invoke();
        }
        private void UpdateAction()
        {
            this.OnUpdateAction?.Invoke();
        }
        private void FinishAction()
        {
            this.OnFinishAction?.Invoke();
        }
    }
}
