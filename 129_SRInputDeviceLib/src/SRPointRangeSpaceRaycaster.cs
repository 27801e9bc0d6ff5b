/*
 * Casts a pointer ray from a screen position through the device camera and keeps the hits plus a
 * polyline of world-space break points. The actual casting is delegated to an
 * ISRRaycastMethodContainer, which fills sortedRaycastResults, while a segment-generator container
 * holds generators that raycastMode switches on and off. Init must run before Raycast, the
 * raycastMode setter or GetRaycastMethod, because it resolves both containers from
 * DependencyInjection.Container and points them back at this raycaster. Hits and points stay in
 * the shared lists until the next Raycast or CleanUpRaycast clears them.
 */
using Autofac;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SRInputDeviceLib
{
    [Register(typeof(ISRPointRangeSpaceRaycaster), "RaycasterRange")]
    public class SRPointRangeSpaceRaycaster : BaseRaycaster, ISRPointRangeSpaceRaycaster, ISRRaycaster
    {
        /// <summary>
        /// Entries stay in the order the method container supplied them and may include invalid
        /// ones, which the getters below filter out.
        /// </summary>
        protected readonly List<RaycastResult> sortedRaycastResults = new List<RaycastResult>();
        protected readonly List<Vector3> breakPoints = new List<Vector3>();
        private ReadOnlyCollection<Vector3> breakPointsReadOnly;
        /// <summary>
        /// This buffer is reused by RaycastResults, and each read clears and refills it, so a list
        /// obtained earlier changes under its holder.
        /// </summary>
        private List<RaycastResult> results = new List<RaycastResult>();
        private SRRaySegmentGeneratorMode m_raycastMode;
        private float m_velocity = 2f;
        private Vector3 m_gravity = Vector3.down;
        private Action OnDestroyCallback;
        protected ISRRaySegmentGeneratorContainer m_segmentContainer;
        bool ISRRaycaster.enabled { get { return enabled; } set { enabled = value; } }

        GameObject ISRRaycaster.gameObject { get { return gameObject; } }

        public float RaycastDistance { get; set; } = 2000;

        /// <summary>
        /// The camera is read from the current main input device on every access, and Raycast does
        /// nothing while it is null.
        /// </summary>
        public override Camera eventCamera { get { return SRVLInputManager.deviceMainInput.CameraComponent; } }

        public BaseRaycaster raycaster { get { return this; } }

        public List<Vector3> HitPoints
        {
            get
            {
                // Each call builds a new list, so callers may keep or modify it without touching
                // breakPoints.
                List<Vector3> vectors = new List<Vector3>();
                for (int index = 0, count = BreakPoints.Count; index < count; index++)
                {
                    vectors.Add(BreakPoints[index]);
                }
                return vectors;
            }
        }

        internal ReadOnlyCollection<Vector3> BreakPoints
        {
            get
            {
                // The wrapper is created once over the live list, so it reflects later Raycast
                // calls rather than a snapshot.
                return breakPointsReadOnly ?? (breakPointsReadOnly = breakPoints.AsReadOnly());
            }
        }

        public float velocity
        {
            get
            {
                return m_velocity;
            }
            set
            {
                m_velocity = value;
            }
        }

        public Vector3 gravity
        {
            get
            {
                return m_gravity;
            }
            set
            {
                m_gravity = value;
            }
        }

        protected ISRRaycastMethodContainer m_raycastmethodContainer;

        public ISRRaycastMethodContainer raycastMethodContainer
        {
            get
            {
                return m_raycastmethodContainer;
            }
            set
            {
                m_raycastmethodContainer = value;
            }
        }

        public SRRaySegmentGeneratorMode raycastMode
        {
            get
            {
                return m_raycastMode;
            }
            set
            {
                m_raycastMode = value;
                // This needs m_segmentContainer to be set already, normally by Init. Afterwards
                // exactly the generators whose mode equals the new value are enabled.
                EnableGeneratorsByRaycastMode(m_raycastMode);
            }
        }

        public ISRRaySegmentGeneratorContainer segmentContainer
        {
            get
            {
                return m_segmentContainer;
            }
            set
            {
                m_segmentContainer = value;
            }
        }

        public List<RaycastResult> RaycastResults
        {
            get
            {
                results.Clear();
                for (int index = 0, count = sortedRaycastResults.Count; index < count; index++)
                {
                    if (sortedRaycastResults[index].isValid)
                    {
                        results.Add(sortedRaycastResults[index]);
                    }
                }
                return results;
            }
        }

        public void Init()
        {
            // Each container is resolved only when none was assigned, so one injected through its
            // setter is kept, but its raycaster back-reference is not set here.
            if (m_raycastmethodContainer == null)
            {
                m_raycastmethodContainer = Autofac.ResolutionExtensions.Resolve<ISRRaycastMethodContainer>(DependencyInjection.Container);
                m_raycastmethodContainer.raycaster = this;
            }

            if (m_segmentContainer == null)
            {
                m_segmentContainer = Autofac.ResolutionExtensions.Resolve<ISRRaySegmentGeneratorContainer>(DependencyInjection.Container);
                m_segmentContainer.raycaster = this;
            }
        }

        public virtual void Raycast(Vector3 screenPos)
        {
            // Both early exits happen before the lists are cleared, so the previous ray's results
            // and points remain visible.
            if (!enabled)
            {
                return;
            }

            if (eventCamera == null)
            {
                return;
            }

            breakPoints.Clear();
            sortedRaycastResults.Clear();

            RaycastResult firstResult = new RaycastResult();
            breakPoints.Add(transform.TransformPoint(Vector3.zero));

            // The ray starts at the camera through screenPos with a length of 1000, while the
            // first break point is this transform's origin.
            m_raycastmethodContainer.ForeachRaycastMethods(eventCamera.ScreenPointToRay(screenPos), screenPos, 1000, sortedRaycastResults);

            firstResult = FirstRaycastResult();
            if (!firstResult.isValid)
            {
                breakPoints.Add(transform.TransformPoint(0, 0, 1000));
                return;
            }

            // Every entry is appended, valid or not, so results [invalid A, valid B] give the
            // break points origin, A, B.
            for (int i = 0; i < sortedRaycastResults.Count; i++)
            {
                breakPoints.Add(sortedRaycastResults[i].worldPosition);
            }
        }

        public RaycastResult FirstRaycastResult()
        {
            for (int index = 0, count = sortedRaycastResults.Count; index < count; index++)
            {
                RaycastResult raycastResult = sortedRaycastResults[index];
                if (raycastResult.isValid)
                    return sortedRaycastResults[index];
            }

            // A default RaycastResult has no gameObject or module, so its isValid is false.
            return new RaycastResult();
        }

        public virtual void CleanUpRaycast()
        {
            sortedRaycastResults.Clear();
            breakPoints.Clear();
        }

        /// <summary>
        /// This override is empty, so the EventSystem gets no hits from this raycaster and only the
        /// screen-position overload produces results.
        /// </summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The callback runs after the base teardown and is the delegate stored by
            // SetDestroyCallback.
            if (OnDestroyCallback != null)
            {
                OnDestroyCallback();
            }
        }

        private void EnableGeneratorsByRaycastMode(SRRaySegmentGeneratorMode mode)
        {
            List<ISRRaySegmentGenerator> generators = m_segmentContainer.generators;
            for (int index = 0, count = generators.Count; index < count; index++)
            {
                if (generators[index].mode == mode)
                {
                    generators[index].enabled = true;
                }
                else
                {
                    generators[index].enabled = false;
                }
            }
        }

        public string PrintGOPath(GameObject go)
        {
            string str = string.Empty;
            if (go != null)
            {
                // Walks from the object up to the root, prefixing each name, so Leaf under Mid
                // under Root yields "Root.Mid.Leaf". A null object gives an empty string.
                for (Transform trans = go.transform; trans != null; trans = trans.parent)
                {
                    if (!string.IsNullOrEmpty(str))
                    {
                        str = "." + str;
                    }
                    str = trans.name + str;
                }
            }
            return str;
        }

        public ISRRaycastMethod GetRaycastMethod(SRRaycastMethodMode mode)
        {
            // Returns the first method with a matching mode, or null. Reading the container fails
            // if Init has not supplied one.
            foreach (ISRRaycastMethod method in raycastMethodContainer.raycastMethod)
            {
                if (method.mode == mode)
                    return method;
            }

            return null;
        }

        public void SetDestroyCallback(Action callback)
        {
            // Removing the delegate before adding it keeps a repeated registration of the same
            // delegate from firing twice.
            OnDestroyCallback -= callback;
            OnDestroyCallback += callback;
        }
    }
}
