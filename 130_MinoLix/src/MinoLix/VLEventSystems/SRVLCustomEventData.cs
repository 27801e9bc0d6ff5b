using SRInputDeviceLib;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    /// <summary>
    /// The pointer data every SR handler receives: the engine's pointer data plus what a key, a VR hand, a touch
    /// finger or a gesture adds (which key, which hand and controller button, the 3D press point and the
    /// controller's motion, the finger's touches and the object it first hit, a gesture's scalar change).
    /// </summary>
    public class SRVLCustomEventData : PointerEventData
    {
        public SRVLCustomEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        /// <summary>The input module's own frame counter when the data was filled.</summary>
        public int eventFrameCount { get; set; }

        /// <summary>The key of a key event.</summary>
        public VLKeyCode keyCode { get; set; }

        /// <summary>The hand (HandType as int) a VR pointer belongs to.</summary>
        public int handle { get; set; }

        /// <summary>The pad index the data was made for.</summary>
        public int index { get; set; }

        /// <summary>The controller axis name (MasterController.json) of the button that drives this data.</summary>
        public string customButton { get; set; }

        /// <summary>The world point of the ray's hit when the button went down.</summary>
        public Vector3 vrPressPosition { get; set; }

        /// <summary>How far the controller (or the ray's hit) moved since the last frame.</summary>
        public Vector3 controllerDelta { get; set; }

        /// <summary>The controller's (or the ray hit's) position in the last frame.</summary>
        public Vector3 previousFramePosition { get; set; }

        public float pressTime { get; set; }

        /// <summary>The object a touch finger hit when it went down (or its event object's, see TriggerEventType).</summary>
        public GameObject triggerObject { get; set; }

        /// <summary>The touches this data was filled from.</summary>
        public SRTouch[] evTouch { get; set; }

        /// <summary>A gesture's change this frame (pinch: the gap in pixels).</summary>
        public float fdelta { get; set; }

        /// <summary>A gesture's change since it began (rotation: degrees).</summary>
        public float ftotalDelta { get; set; }

        /// <summary>A 3D pointer moved: the controller or its ray's hit moved this frame, or the screen point did.</summary>
        public bool IsDrag()
        {
            return controllerDelta.sqrMagnitude > 0f || IsPointerMoving();
        }

        /// <summary>The pointer's ray hit something this frame.</summary>
        public bool IsRaycastSelectObject()
        {
            return pointerCurrentRaycast.gameObject != null;
        }
    }
}
