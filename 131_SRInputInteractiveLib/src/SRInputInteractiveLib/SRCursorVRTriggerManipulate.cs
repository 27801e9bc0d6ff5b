/*
 * Maps VR trigger events onto the agent's view model by recording the event's hand index and a
 * CursorType code, from 1 for drag start to 8 for release. Unlike the mouse and touch
 * manipulators, no handler here stores a cursor list in ViewCursorDic or checks which button
 * raised the event. Every event of a kind therefore produces the same update. SetAgent must be
 * called before any handler, since each one reads Agent first.
 */
using MinoLix.VLEventSystems;
using SRInputPerformanceLib;
using System;
using Autofac;
using System.Collections.Generic;
using UnityEngine;

namespace SRInputInteractiveLib {

  [RegisterAttribute(typeof(ISRCursorManipulate), "VRTrigger")]
  class SRCursorVRTriggerManipulate : ISRCursorManipulate,
                                 ISRVRTriggerBeginDragHandler,
                                 ISRVRTriggerDragHandler,
                                 ISRVRTriggerEndDragHandler,
                                 ISRVRTriggerPointerClickHandler,
                                 ISRVRTriggerPointerEnterHandler,
                                 ISRVRTriggerPointerDownHandler,
                                 ISRVRTriggerPointerUpHandler,
                                 ISRVRTriggerPointerExitHandler {
    /// <summary>
    /// Stays null when SetAgent receives anything that is not an ISRCursorComponent.
    /// </summary>
    ISRCursorComponent Agent;
    public bool isEnable { get; set; }

    public void SetAgent(ISRPerformance agent) {
      Agent = agent as ISRCursorComponent;
    }

    public Dictionary<string, Action<SRInteractiveData>> dicInteractiveInfo { get; set; }
    string _customAxisButton = "";

    public void OnVRTriggerBeginDrag(SRVLCustomEventData eventData) {
    }

    /// <summary>
    /// Writes code 1 for every drag start, regardless of button or of which cursor types Dics
    /// holds.
    /// </summary>
    public void OnBeginDrag(SRVLCustomEventData eventData) {
      Agent.ViewModel.HandIndex = eventData.handle;
      if (eventData == null) {
        Debug.Log("SRVLCustomEventData转换失败");
      }
      Agent.ViewModel.CursorType = 1;
    }

    public void OnVRTriggerDrag(SRVLCustomEventData eventData) {
    }

    public void OnDrag(SRVLCustomEventData eventData) {
      Agent.ViewModel.HandIndex = eventData.handle;
      Agent.ViewModel.CursorType = 2;
    }

    public void OnVRTriggerEndDrag(SRVLCustomEventData eventData) {
    }

    /// <summary>
    /// Writes code 3 only; nothing is stored under ExitDrag, so any existing entry there stays
    /// unchanged.
    /// </summary>
    public void OnEndDrag(SRVLCustomEventData eventData) {
      Agent.ViewModel.HandIndex = eventData.handle;
      if (eventData == null) {
        Debug.Log("SRVLCustomEventData转换失败");
      }
      Agent.ViewModel.CursorType = 3;
    }

    public void OnVRTriggerPointerClick(SRVLCustomEventData eventData) {
    }

    /// <summary>
    /// Writes code 4 only; unlike the mouse OnClick, no callback is invoked.
    /// </summary>
    public void OnClick(SRVLCustomEventData eventData) {
      Agent.ViewModel.HandIndex = eventData.handle;
      Agent.ViewModel.CursorType = 4;
    }

    public void OnVRTriggerPointerEnter(SRVLCustomEventData eventData) {
    }

    /// <summary>
    /// Writes code 5 for enter; OnExit writes the matching code 6.
    /// </summary>
    public void OnEnter(SRVLCustomEventData eventData) {
      Agent.ViewModel.HandIndex = eventData.handle;
      if (eventData == null) {
        Debug.Log("SRVLCustomEventData转换失败");
      }
      Agent.ViewModel.CursorType = 5;
    }

    public void OnVRTriggerPointerDown(SRVLCustomEventData eventData) {
    }

    /// <summary>
    /// Writes code 7 for a press; OnUp writes 8 for the release.
    /// </summary>
    public void OnDown(SRVLCustomEventData eventData) {
      Agent.ViewModel.HandIndex = eventData.handle;
      if (eventData == null) {
        Debug.Log("SRVLCustomEventData转换失败");
      }
      Agent.ViewModel.CursorType = 7;
    }

    public void OnVRTriggerPointerUp(SRVLCustomEventData eventData) {
    }

    public void OnVRTriggerPointerExit(SRVLCustomEventData eventData) {
    }

    public void OnExit(SRVLCustomEventData eventData) {
      Agent.ViewModel.HandIndex = eventData.handle;
      if (eventData == null) {
        Debug.Log("SRVLCustomEventData转换失败");
      }
      Agent.ViewModel.CursorType = 6;
    }

    public void OnUp(SRVLCustomEventData eventData) {
      Agent.ViewModel.HandIndex = eventData.handle;
      if (eventData == null) {
        Debug.Log("SRVLCustomEventData转换失败");
      }
      Agent.ViewModel.CursorType = 8;
    }
  }
}
