/*
 * Turns a raycaster's pose into the path a pointer ray follows, handing out one straight
 * (direction, distance) segment per NextSegment call. Start copies the raycaster's velocity,
 * gravity and GameObject, which every generator reads, so it must come before NextSegment, and
 * ResetSegments rewinds progress before a new path. The three shapes are one endless line along
 * forward, a forward stretch followed by a fall along gravity, and a stepped thrown arc.
 */
using UnityEngine;



namespace SRInputDeviceLib
{
    //参考SR-pointers  SRBaseRaySegmentGenerator SRDefaultGenerator SRProjectionGenerator

    internal abstract class SRBaseRaySegmentGenerator : ISRRaySegmentGenerator
    {
        /// <summary>
        /// Projection skips its forward stretch when velocity is this small or less and goes
        /// straight to the gravity segment.
        /// </summary>
        public const float MIN_SEGMENT_DISTANCE = 0.01f;     
        public ISRRaycaster raycaster
        {
            get { return m_raycaster; }
        }
        protected ISRRaycaster m_raycaster;
        public abstract SRRaySegmentGeneratorMode mode { get; }
        public abstract void ResetSegments();

        // If it returns true, the segment was a valid one, so the test stops here.
        public abstract bool NextSegment(out Vector3 direction, out float distance);

        public bool enabled { get { return m_enable; } set { m_enable = value; } }

        protected bool m_enable = true;
        protected float m_velocity = 2f;
        protected Vector3 m_gravity = Vector3.down;

        protected GameObject m_raysegmentObject;
        public virtual void Start(ISRRaycaster raycaster)
        {
            // With a null raycaster nothing is copied: velocity 2 and gravity down stay as
            // defaults, and the GameObject stays unset.
            if (raycaster != null)
            {
                this.m_raycaster = raycaster;
                m_velocity = m_raycaster.velocity;
                m_gravity = m_raycaster.gravity;

                m_raysegmentObject = m_raycaster.gameObject;  //模式创建轨迹的根据
            }
        }        
    }
    /// <summary>
    /// 直线
    /// </summary>
    internal class SRDefaultGenerator : SRBaseRaySegmentGenerator
    {
        public override SRRaySegmentGeneratorMode mode { get { return SRRaySegmentGeneratorMode.StraightLine; } }
        public override void ResetSegments(){}
        public override bool NextSegment(out Vector3 direction, out float distance)
        {
            // One endless segment along the GameObject's forward, so every call returns the same
            // answer.
            direction = m_raysegmentObject.transform.forward;
            distance = float.PositiveInfinity;
            return true;
        }
    }


    /// <summary>
    /// 弧形
    /// </summary>
    internal class SRProjectionGenerator : SRBaseRaySegmentGenerator
    {
        bool isFirstSegment = true;

        public override SRRaySegmentGeneratorMode mode{ get {return SRRaySegmentGeneratorMode.ProjectionLine;} }
        public override void ResetSegments()
        {
            isFirstSegment = true;
        }
        public override bool NextSegment(out Vector3 direction, out float distance)
        {
            // The first call after ResetSegments goes forward for velocity units, e.g. 2 units at
            // velocity 2; every later call, or the first when velocity is 0.01 or less, returns an
            // endless segment along gravity.
            if (isFirstSegment && this.m_velocity > MIN_SEGMENT_DISTANCE)
            {
                isFirstSegment = false;

                direction = m_raysegmentObject.transform.forward;
                distance = this.m_velocity;
            }
            else
            {
                direction = this.m_gravity;
                distance = Mathf.Infinity;
            }
            return true;
        }
    }
    /// <summary>A thrown arc: from the forward at the raycaster's velocity, bent by its gravity, in fixed time steps.</summary>
    internal class SRProjectileGenerator : SRBaseRaySegmentGenerator
    {
        private const int SegmentCount = 20;
        private const float TimeStep = 0.1f;
        private int m_index;
        private Vector3 m_speed;

        public override SRRaySegmentGeneratorMode mode { get { return SRRaySegmentGeneratorMode.ProjectileLine; } }

        public override void ResetSegments()
        {
            m_index = 0;
        }

        public override bool NextSegment(out Vector3 direction, out float distance)
        {
            // Launch speed is taken from forward only at step 0, so ResetSegments must come before
            // each new arc or the old speed carries on.
            if (m_index == 0)
                m_speed = m_raysegmentObject.transform.forward * m_velocity;
            // Ballistic displacement over 0.1 s: with forward (0,0,1), velocity 2 and gravity
            // (0,-1,0), the first step is (0,-0.005,0.2) and the speed becomes (0,-0.1,2).
            Vector3 step = m_speed * TimeStep + 0.5f * TimeStep * TimeStep * m_gravity;
            m_speed += m_gravity * TimeStep;
            m_index++;
            direction = step.normalized;
            // The last segment goes on along its direction, so the arc always ends somewhere.
            distance = m_index >= SegmentCount ? Mathf.Infinity : step.magnitude;
            return true;
        }
    }
}
