/*
 * Drives a cursor's display state from pointer events: each handler copies the event's hand index
 * into the agent's view model and sets CursorType to the matching state (BeginDrag, Drag, EndDrag,
 * Click, Down, Enter, Exit or Up). The class is registered as the "VRRay" implementation of
 * ISRCursorManipulate. SetAgent must run before any handler, because every handler dereferences
 * Agent.
 */
using System.Collections.Generic;
using Autofac;
using MinoLix.VLEventSystems;
using SRInputPerformanceLib;
using UnityEngine;

namespace SRInputInteractiveLib
{
    [RegisterAttribute(typeof(ISRCursorManipulate), "VRRay")]
    class SRCursorVRRayManipulate : ISRCursorManipulate
    {
        private ISRCursorComponent Agent;
        public bool isEnable { get; set; }
        public void SetAgent(ISRPerformance agent)
        {
            // Because the cast uses as, an agent that does not implement ISRCursorComponent leaves
            // Agent null, so handlers need an agent of that type.
            Agent = (agent as ISRCursorComponent);
        }

        public Dictionary<string, System.Action<SRInteractiveData>> dicInteractiveInfo
        {
            get;
            set;
        }

        private string _customAxisButton = "";

        #region EventSystem Implements

        public void OnBeginDrag(SRVLCustomEventData eventData)
        {
            // Each handler writes the hand index along with the cursor state, so the view model
            // holds both values from the same event.
            Agent.ViewModel.HandIndex = eventData.handle;
            if (eventData == null)
            {
                Debug.Log("SRVLCustomEventData转换失败");
            }
            Agent.ViewModel.CursorType = SRCursorType.BeginDrag;
        }

        public void OnDrag(SRVLCustomEventData eventData)
        {
            Agent.ViewModel.HandIndex = eventData.handle;
            // Drag is written on every drag event, so the same state is set again on each move
            // while dragging.
            Agent.ViewModel.CursorType = SRCursorType.Drag;
        }

        public void OnEndDrag(SRVLCustomEventData eventData)
        {
            Agent.ViewModel.HandIndex = eventData.handle;
            if (eventData == null)
            {
                Debug.Log("SRVLCustomEventData转换失败");
            }
            Agent.ViewModel.CursorType = SRCursorType.EndDrag;
        }

        /// <summary>
        /// A single click sets the Click state directly, with no Down or Up written by this
        /// handler.
        /// </summary>
        public void OnClick(SRVLCustomEventData eventData)
        {
            Agent.ViewModel.HandIndex = eventData.handle;
            Agent.ViewModel.CursorType = SRCursorType.Click;
        }

        public void OnDown(SRVLCustomEventData eventData)
        {
            Agent.ViewModel.HandIndex = eventData.handle;
            if (eventData == null)
            {
                Debug.Log("SRVLCustomEventData转换失败");
            }
            Agent.ViewModel.CursorType = SRCursorType.Down;
        }

        public void OnEnter(SRVLCustomEventData eventData)
        {
            Agent.ViewModel.HandIndex = eventData.handle;
            if (eventData == null)
            {
                Debug.Log("SRVLCustomEventData转换失败");
            }
            Agent.ViewModel.CursorType = SRCursorType.Enter;
        }

        public void OnExit(SRVLCustomEventData eventData)
        {
            Agent.ViewModel.HandIndex = eventData.handle;
            if (eventData == null)
            {
                Debug.Log("SRVLCustomEventData转换失败");
            }
            Agent.ViewModel.CursorType = SRCursorType.Exit;
        }

        public void OnUp(SRVLCustomEventData eventData)
        {
            Agent.ViewModel.HandIndex = eventData.handle;
            if (eventData == null)
            {
                Debug.Log("SRVLCustomEventData转换失败");
            }
            Agent.ViewModel.CursorType = SRCursorType.Up;
        }

        #endregion EventSystem Implements

        /// <summary>
        /// The VR-named handlers have empty bodies, so an event routed to them changes neither the
        /// hand index nor the cursor type.
        /// </summary>
        public void OnVRBeginDrag(SRVLCustomEventData eventData)
        {
        }

        public void OnVRDrag(SRVLCustomEventData eventData)
        {
        }

        public void OnVREndDrag(SRVLCustomEventData eventData)
        {
        }

        public void OnVRPointerClick(SRVLCustomEventData eventData)
        {
        }

        public void OnVRPointerEnter(SRVLCustomEventData eventData)
        {
        }

        public void OnVRPointerDown(SRVLCustomEventData eventData)
        {
        }

        public void OnVRPointerUp(SRVLCustomEventData eventData)
        {
        }

        public void OnVRPointerExit(SRVLCustomEventData eventData)
        {
        }
    }
}
