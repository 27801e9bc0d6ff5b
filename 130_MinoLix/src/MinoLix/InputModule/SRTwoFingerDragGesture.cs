/*
 * Recognizes a drag made with two fingers and sends its begin, move and end stages as events to
 * the object the touch selected. The constructor configures a next-frame reset, a two-finger
 * requirement and mutual mode, then calls Init, which resets the recognizer and binds the stage
 * callbacks. Each callback forwards the recognizer's selected object and event data to the
 * matching two-finger handler, and OnFingersUpdated passes each frame's fingers to OnUpdate.
 */
using LitJson;
using MinoLix.VLEventSystems;
using UnityEngine;
using Autofac;


namespace MinoLix.InputModule
{
    [RegisterAttribute(typeof(ISRTwoFingerDragGesture), "SRTwoFingerDragGesture")]
    public class SRTwoFingerDragGesture:SRDragGestureRecognizer,ISRTwoFingerDragGesture

    {
        public SRTwoFingerDragGesture()
        {
            this.ResetMode = GestureResetMode.NextFrame;
            this.RequiredFingerCount = 2;
            this.Mutual = true;
            Init();
        }

        /// <summary>
        /// Calling this again resets the recognizer and rebinds the same three callbacks.
        /// </summary>
        public void Init()
        {
            Reset();
            this.OnDragBegin =RaiseOnTwoFingerDragBegin;
            this.OnDragMove = RaiseOnTwoFingerDragMove;
            this.OnDragEnd = RaiseOnTwoFingerDragEnd;
        }

        public void OnFingersUpdated (GameObject activedObj, ISRFingerList touches)
        {
            OnUpdate (activedObj, touches);
        }

        void RaiseOnTwoFingerDragBegin (SRDragGestureRecognizer gesture)
        {
            SendGestureEventToSelectedObject<ISRTwoFingerDragBegin> (gesture.TouchSelectGameObject, 
                gesture.TouchSelectEventData, 
                SRCustomExcuteEvents.twoFingerDragBeginHandler);
        }

        void RaiseOnTwoFingerDragMove (SRDragGestureRecognizer gesture)
        {
            SendGestureEventToSelectedObject<ISRTwoFingerDragMove> (gesture.TouchSelectGameObject, 
                gesture.TouchSelectEventData, 
                SRCustomExcuteEvents.twoFingerDragMoveHandler);
        }

        void RaiseOnTwoFingerDragEnd (SRDragGestureRecognizer gesture)
        {
            SendGestureEventToSelectedObject<ISRTwoFingerDragEnd> (gesture.TouchSelectGameObject, 
                gesture.TouchSelectEventData, 
                SRCustomExcuteEvents.twoFingerDragEndHandler);
        }
    }
}
