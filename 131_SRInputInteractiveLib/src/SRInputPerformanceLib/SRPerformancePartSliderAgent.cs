/*
 * A slider-part agent that relays mouse, touch, VR and VR-trigger drag events. Each event goes to
 * every manipulate that implements the matching handler interface. It also holds the slider
 * configuration: full and working position ranges, the slide axis, per-axis direction vectors, a
 * plane and drag state. Init derives the working length from the working range. SetPartSliderRange
 * changes only the full range and the axis.
 */
using SRInputDeviceLib;
using Autofac;
using SRInputInteractiveLib;
using System.Collections.Generic;
using UnityEngine;
using MinoLix.VLEventSystems;
using VL.VLUnity;
using VL.VL3D.Interactive;


namespace SRInputPerformanceLib
{
    /// <summary>
    /// Registered against ISRPartSliderComponent as an agent. Unlike the move agent, it implements
    /// no pointer-down or update handler, so those events are not forwarded.
    /// </summary>
    [Register(typeof(ISRPartSliderComponent), DIType.Agent)]
    public class SRPerformancePartSliderAgent:BaseComponentAgent<ISRPartSliderManipute>,ISRPartSliderComponent,ISRPerformance
        ,ISRVLBeginDragHandler
        ,ISRVLDragHandler
        ,ISRVLEndDragHandler
        ,ISRTouchBeginDragHandler
        ,ISRTouchDragHandler
        ,ISRTouchEndDragHandler
    ,ISRVRBeginDragHandler
    ,ISRVRDragHandler
    ,ISRVREndDragHandler
    ,ISRVRTriggerBeginDragHandler
    ,ISRVRTriggerDragHandler
    ,ISRVRTriggerEndDragHandler
    {
        private Camera _camera;
        /// <summary>
        /// Fetched lazily from the main input device on first read. It is fetched again whenever
        /// the cached one compares equal to null, which in Unity includes a destroyed camera.
        /// </summary>
        public Camera camera
        {
            get
            {
                if (_camera == null)
                {
                    _camera = SRVLInputManager.deviceMainInput.CameraComponent;
                }

                return _camera;
            }
        }

        public Vector3 OrgLocalPos = Vector3.zero;
        public Vector3 CurLocalPos = Vector3.zero;

        /// <summary>
        /// The full range defaults to ±0.0414, and only this pair is overwritten by
        /// SetPartSliderRange.
        /// </summary>
        public float m_fMaxSlidePosition = 0.0414f;
        public float m_fMinSlidePosition = -0.0414f;

        /// <summary>
        /// The working range defaults to ±0.0377, with second limits of ±0.0414 equal to the full
        /// range defaults.
        /// </summary>
        public float m_fMaxWorkSlidePosition = 0.0377f;
        public float m_fMaxWorkSlidePosition2 = 0.0414f;
        public float m_fMinWorkSlidePosition = -0.0377f;
        public float m_fMinWorkSlidePosition2 = -0.0414f;
        /// <summary>
        /// Set in Init as max work minus min work: 0.0377 − (−0.0377) = 0.0754 with the defaults.
        /// It is not recomputed when the limits change later.
        /// </summary>
        public float m_fSlideWorkLength;

        //0：XZ，1：neg_XZ，2：XY，3：YX，4：YZ，5：neg_YZ
        public Vector3[] dirVector = new Vector3[] { Vector3.back, Vector3.back, Vector3.right, Vector3.up, Vector3.right, Vector3.up };
        public Vector3 offset;

        public Vector3 lastPos;
        public bool m_bCanDrag;

        //增加手柄X轴是否超出给定区间(以X方向为准)
        public bool _handOutOfRange = false;

        public Plane plane;

        public SliderType axisIndex = SliderType.XZ;

        public Vector3 previouPos;
        public float m_fPosition;

        /// <summary>
        /// IgnoreGlobalEvent is set before any Init or event call reaches the instance.
        /// </summary>
        public SRPerformancePartSliderAgent() : base()
        {
            IgnoreGlobalEvent = true;
        }

        /// <summary>
        /// After the base call, every manipulate then present gets the component's callback info
        /// and this agent's interactive info dictionary.
        /// </summary>
        public override void SetSupportPlatform(List<string> platformList)
        {
            base.SetSupportPlatform(platformList);

            foreach (var item in manipulates.Values)
            {
                item.m_cCallBackInfo = SRInteractiveComponent.m_cCallBackInfo;
                item.dicInteractiveInfo = _dicInteractiveInfo;
            }
        }

        /// <summary>
        /// Only the derived working length is computed; unlike the move agent, the manipulates'
        /// Init is not called here.
        /// </summary>
        public override void Init()
        {
            m_fSlideWorkLength = m_fMaxWorkSlidePosition - m_fMinWorkSlidePosition;
        }

        #region IVLBeginDragHandler Implementation

        /// <summary>
        /// Mouse, touch and VR begin-drag all end in the manipulate's single OnBeginDrag; the
        /// marker interface a manipulate implements decides which devices it reacts to.
        /// </summary>
        public void OnBeginDrag(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRVLBeginDragHandler)
                {
                    item.OnBeginDrag(eventData);
                }
            }
        }

        #endregion

        #region IVLDragHandler Implementation
        /// <summary>
        /// 鼠标drag事件处理
        /// </summary>
        public void OnDrag(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRVLDragHandler)
                {
                    item.OnDrag(eventData);
                }
            }
        }

        #endregion

        #region IVLEndDragHandler Implementation
        public void OnEndDrag(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRVLEndDragHandler)
                {
                    item.OnEndDrag(eventData);
                }
            }
        }

        #endregion

        #region ITouchBeginDragHandler Implementation
        public void OnTouchBeginDrag(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRTouchBeginDragHandler)
                {
                    item.OnBeginDrag(eventData);
                }
            }
        }

        #endregion

        #region IVLDragHandler Implementation
        public void OnTouchDrag(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRTouchDragHandler)
                {
                    item.OnDrag(eventData);
                }
            }
        }

        #endregion

        #region ITouchEndDragHandler Implementation
        public void OnTouchEndDrag(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRTouchEndDragHandler)
                {
                    item.OnEndDrag(eventData);
                }
            }
        }
        #endregion

        #region VR交互Drag事件


        /// <summary>
        /// Plain VR drags are filtered by the ISRVR handler interfaces, and trigger drags by the
        /// separate ISRVRTrigger ones below.
        /// </summary>
        public void OnVRBeginDrag(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRVRBeginDragHandler)
                {
                    item.OnBeginDrag(eventData);
                }
            }
        }

        public void OnVRDrag(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRVRDragHandler)
                {
                    item.OnDrag(eventData);
                }
            }
        }

        public void OnVREndDrag(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRVREndDragHandler)
                {
                    item.OnEndDrag(eventData);
                }
            }
        }

        public void OnVRTriggerBeginDrag(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRVRTriggerBeginDragHandler)
                {
                    item.OnBeginDrag(eventData);
                }
            }
        }

        public void OnVRTriggerDrag(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRVRTriggerDragHandler)
                {
                    item.OnDrag(eventData);
                }
            }
        }

        public void OnVRTriggerEndDrag(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRVRTriggerEndDragHandler)
                {
                    item.OnEndDrag(eventData);
                }
            }
        }

        #endregion

        #region InteractiveSlideBar use
        /// <summary>
        /// The parameter shadows the field, hence this.axisIndex. min and max are stored as given
        /// without ordering them, and the working range and length stay unchanged.
        /// </summary>
        public void SetPartSliderRange(SliderType axisIndex, float min, float max)
        {
            m_fMinSlidePosition = min;
            m_fMaxSlidePosition = max;

            this.axisIndex = axisIndex;
        }
        #endregion
    }
}
