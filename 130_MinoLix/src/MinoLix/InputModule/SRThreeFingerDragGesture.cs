/*
 * Recognizes a drag made with three fingers and turns its begin, move and end stages into events
 * sent to the object the touch selected. The constructor sets the recognizer to reset on the next
 * frame, to require three fingers and to be mutual. Init then resets it and binds the three stage
 * callbacks. Each callback passes the recognizer's selected object and event data to the matching
 * handler, and OnFingersUpdated hands each frame's fingers to OnUpdate.
 */
using Autofac;
using LitJson;
using MinoLix.VLEventSystems;
using UnityEngine;

namespace MinoLix.InputModule
{
    [RegisterAttribute(typeof(ISRThreeFingerDragGesture), "SRThreeFingerDragGesture")]
    public class SRThreeFingerDragGesture:SRDragGestureRecognizer,
        ISRThreeFingerDragGesture
    {
        public SRThreeFingerDragGesture()
        {
            this.ResetMode = GestureResetMode.NextFrame;
            this.RequiredFingerCount = 3;
            this.Mutual = true;
            Init();
        }

        /// <summary>
        /// Can be called again to reset state and rebind the callbacks.
        /// </summary>
        public void Init()
        {
            Reset();
            this.OnDragBegin = RaiseOnThreeFingerDragBegin;
            this.OnDragMove = RaiseOnThreeFingerDragMove;
            this.OnDragEnd = RaiseOnThreeFingerDragEnd;
        }

        public void OnFingersUpdated (GameObject activedObj, ISRFingerList touches)
        {
            OnUpdate (activedObj, touches);
        }

        void RaiseOnThreeFingerDragBegin (SRDragGestureRecognizer gesture)
        {
            SendGestureEventToSelectedObject<ISRThreeFingerDragBegin> (gesture.TouchSelectGameObject, 
                gesture.TouchSelectEventData, 
                SRCustomExcuteEvents.threeFingerDragBeginHandler);
        }

        void RaiseOnThreeFingerDragMove (SRDragGestureRecognizer gesture)
        {
            SendGestureEventToSelectedObject<ISRThreeFingerDragMove> (gesture.TouchSelectGameObject, 
                gesture.TouchSelectEventData, 
                SRCustomExcuteEvents.threeFingerDragMoveHandler);
        }

        void RaiseOnThreeFingerDragEnd (SRDragGestureRecognizer gesture)
        {
            SendGestureEventToSelectedObject<ISRThreeFingerDragEnd> (gesture.TouchSelectGameObject, 
                gesture.TouchSelectEventData, 
                SRCustomExcuteEvents.threeFingerDragEndHandler);
        }
    }
}
