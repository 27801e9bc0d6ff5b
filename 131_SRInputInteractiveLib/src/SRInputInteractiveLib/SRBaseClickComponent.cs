/*
 * Turns clicks from mouse, touch, VR trigger and VR pointer input into single-click and
 * double-click events. Each input handler calls OnClickBegin, which copies the event into a reused
 * data object, counts clicks in the current sequence and starts per-frame updates. Each frame
 * OnActive decides what to raise: with RaiseOnFinalClick it waits for HasTimedOut and then picks
 * single or double from the click count and the movement; otherwise it raises OnClick at once and
 * OnDoubleClick on a second nearby click. OnClickEnd resets the sequence state and stops the
 * updates.
 */
using MinoLix.VLEventSystems;
using SRInputEventSystemLib;
using SRInputInteractiveLib;
using Autofac;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SRInputInteractiveLib
{
    [Register(Singleton = false)]
    class SRBaseClickComponent : SRInteractiveComponent, ISRBaseClickComponent
        , ISREventUpdateHandler
        , ISRVLPointerClickHandler
        , ISRTouchClickHandler
        , ISRVRTriggerPointerClickHandler
        , ISRVRPointerClickHandler
    {
        /// <summary>
        /// When true, nothing is raised until the sequence times out; when false, each click is
        /// raised on the next update.
        /// </summary>
        public bool RaiseOnFinalClick { get; set; }
        /// <summary>
        /// Distance in pointer-position units between the first and latest click; zero turns off
        /// the movement check.
        /// </summary>
        public float ClickTolerance { get; set; }
        public OnClickHandle OnClick { get; set; }
        public OnDoubleClickHandle OnDoubleClick { get; set; }
        /// <summary>
        /// Seconds allowed since the latest click; zero or negative disables this limit.
        /// </summary>
        public float MaxDelayBetweenClick { get; set; } = 0.25f;
        /// <summary>
        /// Seconds allowed since the first click of the sequence; zero or negative disables this
        /// limit.
        /// </summary>
        public float MaxDuration { get; set; } = 0.3f;
        //自己定义的一个消息事件类。
        private SRVLCustomEventData data = new SRVLCustomEventData(EventSystem.current);
        //记录开始点击时的位置
        private Vector2 StartPosition;
        /// <summary>
        /// Both timestamps use Time.time, so they follow the game time scale.
        /// </summary>
        private float startClickTime = 0;
        private float lastClickTime;
        private bool startClick;
        private bool click;
        private int clicks;

        public void OnClickBegin(SRVLCustomEventData eventData)
        {
            // The click is ignored and no counter changes if there is no event data or no IObject.
            if (eventData == null || IObject == null)
            {
                return;
            }
            // Handlers receive this same data instance every time, and the next click overwrites
            // its fields.
            data.position = eventData.position;
            data.handle = eventData.handle;
            data.pointerPressRaycast = eventData.pointerPressRaycast;
            data.customButton = eventData.customButton;
            // Only the first click of a sequence sets the start position and time, so MovedTooFar
            // and MaxDuration both measure from the first click.
            if (!startClick)
            {
                StartPosition = data.position;
                startClickTime = Time.time;
                startClick = true;
            }
            clicks++;

            // Marks a click that OnActive has not handled yet. lastClickTime restarts the
            // MaxDelayBetweenClick window.
            click = true;
            lastClickTime = Time.time;
            // Paired with StopUpdate in OnClickEnd.
            StartUpdate(-1);
        }

        public void OnUpdate()
        {
            OnActive();
        }
        public void OnActive()
        {//下一个或者倒是时间了
            // With the defaults, a first click at 1.00 and a second at 1.20 time out at 1.31,
            // because 0.31 > 0.3 even though only 0.11 s passed since the latest click.
            if (HasTimedOut())
            {
                if (RaiseOnFinalClick)
                {
                    // Three or more clicks within tolerance still count as one double click.
                    if (clicks == 1)
                    {
                        RaiseOnClick();
                    }
                    // It’s not a double click if we moved too far.
                    else if (MovedTooFar(data.position))
                    {
                        RaiseOnClick();
                    } // double click
                    else
                    {
                        RaiseOnDoubleClick();
                    }
                } // raise on final

                // Runs in both modes, so in immediate mode a lone click also ends its sequence
                // here.
                OnClickEnd();
            }
            else if (click)
            {//这次的点击
                // Every click raises OnClick at once. The second click, if close enough, also
                // raises OnDoubleClick and ends the sequence, so a third click starts a new one.
                if (!RaiseOnFinalClick)
                {
                    RaiseOnClick();
                    if (clicks == 2 && !MovedTooFar(data.position))
                    {
                        RaiseOnDoubleClick();
                        OnClickEnd();
                    }
                }
                // Cleared so the same click is not raised again on the next frame.
                click = false;
            }
        }
        public void OnClickEnd()
        {
            // StartPosition and the timestamps are left as they are; the next first click
            // overwrites them.
            clicks = 0;
            startClick = false;
            click = false;
            StopUpdate();
        }
        protected void RaiseOnClick()
        {
            if (OnClick != null)
            {
                OnClick(data);
            }
        }

        protected void RaiseOnDoubleClick()
        {
            if (OnDoubleClick != null)
            {
                OnDoubleClick(data);
            }
        }
        // Helper Functions
        private bool HasTimedOut()
        {
            // Either limit can end the sequence. If both are disabled, it never times out, and
            // with RaiseOnFinalClick nothing is ever raised.
            bool timeout = false;

            // Check for max delay between clicks
            if (MaxDelayBetweenClick > 0 && (Time.time - lastClickTime) > MaxDelayBetweenClick)
            {
                timeout = true;
            }

            // Check for max duration of multiple clicks
            if (MaxDuration > 0 &&
                (Time.time - startClickTime) > MaxDuration)
            {
                timeout = true;
            }
            return timeout;
        }

        private bool MovedTooFar(Vector2 curPos)
        {
            bool tooFar = false;
            if (ClickTolerance != 0)
            {
                // Squared lengths are compared, so no square root is needed. With tolerance 10, a
                // move of (6,8) gives 100 >= 100, which counts as too far.
                float distance = (curPos - StartPosition).sqrMagnitude;
                tooFar = distance >= ClickTolerance * ClickTolerance;
            }
            return tooFar;
        }


        //Mouse
        public void OnPointerClick(SRVLCustomEventData eventData)
        {
            // All four handlers go through OnClickBegin, so clicks from different devices count
            // toward the same sequence.
            OnClickBegin(eventData);
        }
        //VR
        public void OnTouchClick(SRVLCustomEventData eventData)
        {
            OnClickBegin(eventData);
        }

        //Trigger
        public void OnVRTriggerPointerClick(SRVLCustomEventData eventData)
        {
            OnClickBegin(eventData);
        }

        //vr显示的鼠标
        public void OnVRPointerClick(SRVLCustomEventData eventData)
        {
            OnClickBegin(eventData);
        }
    }
}
