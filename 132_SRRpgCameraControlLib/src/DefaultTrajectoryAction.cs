/*
 * Moves a target along a polyline over a fixed duration, with the ease applied to the distance
 * travelled. SetTarget stores the target, the path and the duration, and clears the cached length.
 * While the action is active, each OnProcess adds the frame time, turns the eased fraction of the
 * total length into a point, moves the target there and fires the update callback. When the timer
 * passes the duration, the action marks itself finished and calls Finsh, which fires the end
 * callback and hands off to PlayNextAction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SRRpgCameraControlLib
{
    [Autofac.Register(Singleton = false)]
    public class DefaultTrajectoryAction : CameraTrajectoryActionBase, ICameraActionPreformance
    {
        public override void Play()
        {
            base.Play();
            Debug.Log("1  " + Time.realtimeSinceStartup);
        }
        public override void Stop()
        {
            base.Stop();
        }

        public override void Init(ISequenceAction sequenceAction)
        {
            base.Init(sequenceAction);
        }

        public override void OnProcess()
        {
            base.OnProcess();
            if (EnableProcess())
            {
                timer += Time.deltaTime;
                // Once timer reaches m_duringtime, GetpointAtOne returns the last point, so the
                // finishing frame leaves the target on the path end.
                SetTargetPosition(GetpointAtOne(timer, m_duringtime, this.easeType));
                UpdateCallBack?.Invoke();
                //judge finish
                if (timer > m_duringtime)
                {
                    // Resetting the timer lets a later Play start again from the first point.
                    timer = 0;
                    FinshAction();
                    this.Finsh();
                }
            }
        }


        /// <summary>
        /// Turns a 0..1 fraction of the length into a point by adding up each segment's share.
        /// Example: for the path (0,0,0),(3,0,0),(3,4,0) the length is 7. At 0.5, the first share
        /// 3/7≈0.43 is passed, and the second segment holds the rest, 0.07 of its 4/7, which is
        /// 0.125 of the segment. The result is (3,0.5,0).
        /// </summary>
        private Vector3 GetpointAt(float percent)
        {
            if (percent <= 0) return m_paths[0];
            if (percent >= 1f) return m_paths[m_paths.Count - 1];

            float total = 0;
            float s = 0;
            Vector3 start = Vector3.zero;
            Vector3 end = Vector3.zero;
            for (int i = 0; i < (m_paths.Count - 1); ++i)
            {
                s = Vector3.Distance(m_paths[i], m_paths[i + 1]) / Lenth;
                if (percent < s + total)
                {
                    start = m_paths[i];
                    end = m_paths[i + 1];
                    break;
                }
                total += s;
            }
            percent -= total;
            return PointManager.GetPoint(start, end, percent / s);
        }

        /// <summary>
        /// The eased fraction times Lenth gives the distance travelled, and the loop finds the
        /// segment that holds it. Example: on the same 7-long path, with a 2 s duration, a timer of
        /// 1 s and Linear ease, tdistance is 3.5. The first segment ends at 3, so the point lies
        /// 0.5 into the second segment, at (3,0.5,0).
        /// </summary>
        private Vector3 GetpointAtOne(float timer, float duringtime, Ease ease)
        {
            // m_paths must hold at least one point; on an empty list the indexer throws.
            if (duringtime <= 0) return m_paths[0];
            if (timer / duringtime >= 1f) return m_paths[m_paths.Count - 1];

            float total = 0;
            Vector3 start = Vector3.zero;
            Vector3 end = Vector3.zero;
            float tdistance = PointManager.Evaluate(ease, timer, duringtime) * Lenth;
            float distance = 0;
            for (int i = 0; i < (m_paths.Count - 1); ++i)
            {
                var t_betweenDistance = Vector3.Distance(m_paths[i], m_paths[i + 1]);
                total += t_betweenDistance;
                if (tdistance < total)
                {
                    start = m_paths[i];
                    end = m_paths[i + 1];
                    distance = tdistance - (total - t_betweenDistance);
                    break;
                }
            }
            // This also covers a one-point path, where the loop never runs and total stays 0.
            if (tdistance >= total) return m_paths[m_paths.Count - 1];
            return PointManager.GetCustomPoint(start, end, distance);
        }

        /// <summary>
        /// Samples resolution+1 points on the straight line from p1 to p2 and adds up the gaps. The
        /// first sample equals p1 and adds nothing. Because GetPoint is linear, the sum equals the
        /// straight distance.
        /// </summary>
        public static float ApproximateLength(Vector3 p1, Vector3 p2, int resolution = 10)
        {
            float steps = resolution;
            float distance = 0f;
            var lastPos = p1;
            for (int c = 0; c < resolution + 1; ++c)
            {
                var pos = PointManager.GetPoint(p1, p2, c / steps);
                distance += (pos - lastPos).magnitude;
                lastPos = pos;
            }
            return distance;
        }

        #region interface implement

        public void SetDelay(float delayTime)
        {

        }

        public ICameraActionPreformance SetTarget(GameObject target, List<Vector3> paths, float duringtime)
        {
            m_target = target.transform;
            m_paths = paths;
            this.m_duringtime = duringtime;
            // Clears the cached length so that Lenth measures the new path. The list is kept by
            // reference, not copied.
            m_lenth = 0;

            return this;
        }

        public ICameraActionPreformance SetEase(Ease easetype)
        {
            this.SetEaseType(easetype);

            return this;
        }

        public Type GetEventComponent()
        {
            return null;
        }

        public IActionPerformance OnStartAction(ActionCallBack callBack)
        {
            StartCallBack += callBack;
            return this;
        }
        public IActionPerformance OnUpdateAction(ActionCallBack callBack)
        {
            UpdateCallBack += callBack;
            return this;
        }
        public IActionPerformance OnFinishAction(ActionCallBack callBack)
        {
            EndCallBack += callBack;
            return this;
        }
        #endregion
    }
}
