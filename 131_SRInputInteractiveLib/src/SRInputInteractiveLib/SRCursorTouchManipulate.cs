/*
 * Turns touch events into cursor state on an SRPerformanceCursorAgent's view model, storing the
 * same cursor lists and CursorType codes 1 to 8 as the mouse manipulator. Only drags are gated.
 * OnBeginDrag picks the followed button from dicInteractiveInfo, OnDrag and OnEndDrag act only for
 * that button, and OnEndDrag clears it. Press, release, click, enter and exit update the view
 * model for every event, whatever its button. The OnTouch* handlers have empty bodies.
 */
using MinoLix.VLEventSystems;
using SRInputPerformanceLib;
using System;
using Autofac;
using System.Collections.Generic;

namespace SRInputInteractiveLib {

  [RegisterAttribute(typeof(ISRCursorManipulate), "Touch")]
  class SRCursorTouchManipulate : ISRCursorManipulate,
                                 ISRTouchBeginDragHandler,
                                 ISRTouchDragHandler,
                                 ISRTouchEndDragHandler,
                                 ISRTouchClickHandler,
                                 ISRTouchEnterHandler,
                                 ISRTouchDownHandler,
                                 ISRTouchUpHandler,
                                 ISRTouchExitHandler {    
    /// <summary>
    /// SetAgent casts to this concrete type and must run first; an agent of any other type leaves
    /// this null, and every handler throws on its first use.
    /// </summary>
    SRPerformanceCursorAgent Agent;
    public bool isEnable { get; set; }

    public void SetAgent(ISRPerformance agent) {
      Agent = agent as SRPerformanceCursorAgent;
    }

    /// <summary>
    /// Read only in OnBeginDrag. An empty dictionary follows any drag as "mastercontrol0";
    /// otherwise only listed buttons are followed, and a null value throws there.
    /// </summary>
    public Dictionary<string, Action<SRInteractiveData>> dicInteractiveInfo  { get; set; }
    /// <summary>
    /// Starts empty, so OnDrag and OnEndDrag ignore named buttons until OnBeginDrag chooses one.
    /// </summary>
    string _customAxisButton = "";

    public void OnTouchBeginDrag(SRVLCustomEventData eventData) {
    }

    /// <summary>
    /// A drag from an unlisted button is ignored, as its OnDrag and OnEndDrag are.
    /// </summary>
    public void OnBeginDrag(SRVLCustomEventData eventData) {
      // Set before the button check, so a rejected drag still moves HandIndex even though no list
      // or code changes.
      Agent.ViewModel.HandIndex = eventData.handle;
      if (dicInteractiveInfo.Count == 0) {
        _customAxisButton = "mastercontrol0";
      } else if (dicInteractiveInfo.ContainsKey(eventData.customButton)) {
        _customAxisButton = eventData.customButton;
      } else {
        return;
      }
      // Drag and Rotate appear only if Dics holds them; with neither, an empty list still replaces
      // the BeginDrag entry.
      List<ActiveCursorInfo> activeCursorInfos = new List<ActiveCursorInfo>();
      if (Agent.ViewModel.Dics.ContainsKey(CursorType.Drag)) {
        activeCursorInfos.Add(new ActiveCursorInfo(CursorType.Drag, true));
      }
      if (Agent.ViewModel.Dics.ContainsKey(CursorType.Rotate)) {
        activeCursorInfos.Add(new ActiveCursorInfo(CursorType.Rotate, true));
      }
      Agent.ViewModel.ViewCursorDic[ViewModelCursorType.BeginDrag]= activeCursorInfos;
      Agent.ViewModel.CursorType = 1;
    }

    public void OnTouchDrag(SRVLCustomEventData eventData) {
    }

    /// <summary>
    /// Example: with an empty dictionary a drag from "b" is followed as "mastercontrol0", so its
    /// drag steps, still reporting "b", return here.
    /// </summary>
    public void OnDrag(SRVLCustomEventData eventData) {
      if (_customAxisButton != eventData.customButton)
        return;
      Agent.ViewModel.HandIndex = eventData.handle;
      Agent.ViewModel.CursorType = 2;
    }
    

    public void OnTouchEndDrag(SRVLCustomEventData eventData) {
    }

    public void OnEndDrag(SRVLCustomEventData eventData) {
      if (_customAxisButton != eventData.customButton)
        return;
      // Cleared first, so later drag events are ignored until the next OnBeginDrag.
      _customAxisButton = "";
      Agent.ViewModel.HandIndex = eventData.handle;
      List<ActiveCursorInfo> activeCursorInfos = new List<ActiveCursorInfo>();
      if (Agent.ViewModel.Dics.ContainsKey(CursorType.Drag)) {
        activeCursorInfos.Add(new ActiveCursorInfo(CursorType.Drag, false));
      }
      if (Agent.ViewModel.Dics.ContainsKey(CursorType.Rotate)) {
        activeCursorInfos.Add(new ActiveCursorInfo(CursorType.Rotate, false));
      }
      // Stored before CursorType, as in OnBeginDrag, so the ExitDrag list is in place when code 3
      // appears.
      Agent.ViewModel.ViewCursorDic[ViewModelCursorType.ExitDrag] = activeCursorInfos;
      Agent.ViewModel.CursorType = 3;
    }

    public void OnTouchClick(SRVLCustomEventData eventData) {
    }
    
    /// <summary>
    /// Unlike the mouse OnClick, there is no button check and no callback; only the hand and code 4
    /// are recorded.
    /// </summary>
    public void OnClick(SRVLCustomEventData eventData) {
      Agent.ViewModel.HandIndex = eventData.handle;
      Agent.ViewModel.CursorType = 4;
    }

    public void OnTouchEnter(SRVLCustomEventData eventData) {
    }

    public void OnEnter(SRVLCustomEventData eventData) {
      Agent.ViewModel.HandIndex = eventData.handle;
      List<ActiveCursorInfo> activeCursorInfos = new List<ActiveCursorInfo>();
      activeCursorInfos.Add(new ActiveCursorInfo(CursorType.Enter, true));
      Agent.ViewModel.ViewCursorDic[ViewModelCursorType.PointerEnter] =  activeCursorInfos;
      Agent.ViewModel.CursorType = 5;
    }

    public void OnTouchDown(SRVLCustomEventData eventData) {
    }

    /// <summary>
    /// Ungated, and it leaves the followed button alone, so a press never arms OnDrag; only
    /// OnBeginDrag does.
    /// </summary>
    public void OnDown(SRVLCustomEventData eventData) {
      Agent.ViewModel.HandIndex = eventData.handle;
      List<ActiveCursorInfo> activeCursorInfos = new List<ActiveCursorInfo>();
      activeCursorInfos.Add(new ActiveCursorInfo(CursorType.Click, true));
      Agent.ViewModel.ViewCursorDic[ViewModelCursorType.PointerDown] = activeCursorInfos;
      Agent.ViewModel.CursorType = 7;
    }

    public void OnTouchUp(SRVLCustomEventData eventData) {
    }

    public void OnTouchExit(SRVLCustomEventData eventData) {
    }

    public void OnExit(SRVLCustomEventData eventData) {
      Agent.ViewModel.HandIndex = eventData.handle;
      List<ActiveCursorInfo> activeCursorInfos = new List<ActiveCursorInfo>();
      activeCursorInfos.Add(new ActiveCursorInfo(CursorType.Enter, false));
      Agent.ViewModel.ViewCursorDic[ViewModelCursorType.PointerExit] = activeCursorInfos;
      Agent.ViewModel.CursorType = 6;
    }

    /// <summary>
    /// Stores Click switched off under PointerUp for every release, the counterpart of OnDown's
    /// entry.
    /// </summary>
    public void OnUp(SRVLCustomEventData eventData) {
      Agent.ViewModel.HandIndex = eventData.handle;
      List<ActiveCursorInfo> activeCursorInfos = new List<ActiveCursorInfo>();
      activeCursorInfos.Add(new ActiveCursorInfo(CursorType.Click, false));
      Agent.ViewModel.ViewCursorDic[ViewModelCursorType.PointerUp] = activeCursorInfos;
      Agent.ViewModel.CursorType = 8;
    }
  }
}
