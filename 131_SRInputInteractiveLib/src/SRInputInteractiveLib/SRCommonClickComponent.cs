/*
 * Recognises single and double clicks on empty space from four blank-click sources and reports
 * them through the OnClick and OnDoubleClick delegates. Each blank click goes through
 * OnClickBegin, which records the first click's position and time, counts clicks and starts
 * per-frame updates. OnUpdate then runs OnActive until a timeout. With RaiseOnFinalClick set,
 * nothing fires until the timeout, and then one click or one double click is raised. Otherwise
 * each new click raises OnClick, and a second click within tolerance also raises a double click
 * and ends the sequence. OnClickEnd clears the state and stops updates.
 */
namespace SRInputInteractiveLib
{
    using MinoLix.VLEventSystems;
    using SRInputEventSystemLib;
    using SRInputPerformanceLib;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using Autofac;
    [RegisterAttribute(Singleton = false)]
    class SRCommonClickComponent : SRInteractiveComponent, ISRCommonClickComponent, ISRPerformance, ISREventUpdateHandler, ISRVLPointerClickBlankHandler, ISRPCEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler, ISRVRPointerClickBlankHandler, ISRVRRayEventSystemHandler, ISRTouchClickBlankHandler, ISRTouchEventSystemHandler, ISRVRTriggerPointerClickBlankHandler, ISRVRTriggerEventSystemHandler
    {
        /// <summary>
        /// 双击的最大延迟
        /// </summary>
        public float MaxDelayBetweenClick { get; set; } = 0.25f;

        /// <summary>
        /// 最大点击时间
        /// </summary>
        public float MaxDuration { get; set; } = 0.3f;


        /// <summary>
        /// When true, clicks are held until the sequence times out, so a double click raises only
        /// OnDoubleClick. When false, a double click raises OnClick twice and then OnDoubleClick.
        /// </summary>
        public bool RaiseOnFinalClick { get; set; }

        /// <summary>
        /// Radius in screen units around the first click, and zero turns the movement check off. A
        /// later click at or beyond it counts as a plain click rather than a double.
        /// </summary>
        public float ClickTolerance { get; set; }


        public OnClickHandle OnClick { get; set; }
        public OnDoubleClickHandle OnDoubleClick { get; set; }

        private Vector2 StartPosition;
        private float startClickTime;
        private float lastClickTime;
        private bool startClick;
        private bool click;
        private int clicks;
        /// <summary>
        /// Holds the latest event data. OnClickBegin replaces it and both delegates receive it, so
        /// a double click reports the second click's data.
        /// </summary>
        SRVLCustomEventData data = new SRVLCustomEventData(UnityEngine.EventSystems.EventSystem.current);

        //点击
        public void OnClickBegin(SRVLCustomEventData eventData)
        {
            if(eventData==null|| this.IObject ==null)
            {
                return;
            }
            this.data = eventData;
            if (!startClick)//第一次点击
            {
                // Position and start time are taken only at the first click of a sequence;
                // MovedTooFar and the MaxDuration check both measure from here.
                this.StartPosition = data.position;
                this.startClickTime = Time.time;
                startClick = true;
            }
            clicks++;
            click = true;
            lastClickTime = Time.time;
            // Updates run only while a sequence is open; OnClickEnd stops them.
            this.StartUpdate();
        }


        public void OnUpdate()
        {
            this.OnActive();
        }


        public void OnActive()
        {
            bool timeout = HasTimedOut();
            if (timeout)
            {
                if (RaiseOnFinalClick)
                {
                    // Any count above one at timeout is treated as a double click, if the last
                    // position is within tolerance; three quick clicks still give one double
                    // click.
                    if (clicks == 1)
                    {
                        RaiseOnClick();
                    }
                    else
                    {
                        //double click
                        bool notRegiserDoubleTap = MovedTooFar(data.position);
                        if (notRegiserDoubleTap)
                        {
                            RaiseOnClick();
                        }
                        else
                        {
                            RaiseOnDoubleClick();
                        }
                    }
                }
                OnClickEnd();
            }
            else
            {
                // click marks a click not yet handled by an update. It is cleared below so each
                // click is acted on once.
                if (click)
                {
                    if (!RaiseOnFinalClick)
                    {
                        RaiseOnClick();
                        // Checked only at exactly two clicks. If the second click moved too far,
                        // the sequence stays open and a third click gets only OnClick.
                        if (clicks == 2)
                        {
                            bool notRegiserDoubleTap = MovedTooFar(data.position);
                            if (!notRegiserDoubleTap)
                            {
                                RaiseOnDoubleClick();
                                OnClickEnd();
                                return;
                            }
                        }
                    }
                    click = false;
                }
            }
        }

        public void OnClickEnd()
        {
            clicks = 0;
            startClick = false;
            click = false;
            this.StopUpdate();
        }



        protected void RaiseOnClick()
        {
            if (OnClick != null)
                OnClick(data);
        }

        protected void RaiseOnDoubleClick()
        {
            if (OnDoubleClick != null)
                OnDoubleClick(data);
        }


        /// <summary>
        /// Times out when the gap since the last click exceeds MaxDelayBetweenClick, or the time
        /// since the first click exceeds MaxDuration; a limit of zero or below disables its check.
        /// With the defaults, clicks at 0 s and 0.2 s time out at 0.3 s by duration, before the
        /// 0.45 s gap limit.
        /// </summary>
        private bool HasTimedOut()
        {
            if (MaxDelayBetweenClick > 0)
            {
                bool bOut = (Time.time - lastClickTime > MaxDelayBetweenClick);
                if (bOut)
                {
                    return true;
                }
            }

            if (MaxDuration > 0)
            {
                bool bOut = (Time.time - this.startClickTime > MaxDuration);
                if (bOut)
                {
                    return true;
                }
            }

            return false;
        }

        private bool MovedTooFar(Vector2 curPos)
        {
            bool tooFar = false;
            if (ClickTolerance != 0f)
            {
                // Squared lengths avoid a square root. With tolerance 10, a move of (6, 8) gives
                // 100 >= 100, which counts as too far.
                tooFar = (curPos - StartPosition).sqrMagnitude >= (this.ClickTolerance * this.ClickTolerance);
            }
            return tooFar;
        }

        /// <summary>
        /// All four blank-click sources feed the same click sequence.
        /// </summary>
        public void OnTouchClickBlank(SRVLCustomEventData eventData)
        {
            this.OnClickBegin(eventData);
        }

        public void OnVRTriggerPointerClickBlank(SRVLCustomEventData eventData)
        {
            this.OnClickBegin(eventData);
        }

        public void OnVRPointerClickBlank(SRVLCustomEventData eventData)
        {
            this.OnClickBegin(eventData);
        }

        public void OnPointerClickBlank(SRVLCustomEventData eventData)
        {
            this.OnClickBegin(eventData);
        }
    }
}
