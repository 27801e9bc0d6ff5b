/*
 * Turns mouse pointer events into cursor state on an agent's view model. Each active handler
 * records the event's hand index. It may store a list of cursor types switched on or off under one
 * ViewCursorDic key, then writes a CursorType code from 1 to 8. Press and drag-start pick the
 * button to follow. Drag, click and release from other buttons are ignored, and ending a drag
 * clears the choice.
 */
using Autofac;
using MinoLix.VLEventSystems;
using SRInputPerformanceLib;
using System;
using System.Collections.Generic;

namespace SRInputInteractiveLib {

  [RegisterAttribute(typeof(ISRCursorManipulate), "Mouse")]
  class SRCursorMouseManipulate : ISRCursorManipulate,
                                  ISRVLPointerClickHandler,
                                 ISRVLBeginDragHandler,
                                 ISRVLDragHandler,
                                 ISRVLEndDragHandler,
                                 ISRVLPointerEnterHandler,
                                 ISRVLPointerDownHandler,
                                 ISRVLPointerUpHandler,
                                 ISRVLPointerExitHandler {
    /// <summary>
    /// Set by SetAgent, which must run first; an agent that is not an ISRCursorComponent leaves
    /// this null, and every handler then throws on its first use.
    /// </summary>
    ISRCursorComponent Agent;
    public bool isEnable { get; set; }

    public void SetAgent(ISRPerformance agent) {
      Agent = agent as ISRCursorComponent;
    }

    /// <summary>
    /// Only its keys are read here. An empty dictionary means any press is followed as
    /// "mastercontrol0", and a null one throws in OnBeginDrag and OnDown.
    /// </summary>
    public Dictionary<string, Action<SRInteractiveData>> dicInteractiveInfo { get; set; }
    /// <summary>
    /// Starts as "mastercontrol0", so events from that button pass the checks before any press has
    /// been seen.
    /// </summary>
    string _customAxisButton = "mastercontrol0";

    /// <summary>
    /// Chooses the button the same way as OnDown, but HandIndex is already updated when an unlisted
    /// button returns. Example: with keys {"a"}, a drag from "b" changes only HandIndex.
    /// </summary>
    public void OnBeginDrag(SRVLCustomEventData eventData) {
      Agent.ViewModel.HandIndex = eventData.handle;
      if (dicInteractiveInfo.Count == 0) {
        _customAxisButton = "mastercontrol0";
      } else if (dicInteractiveInfo.ContainsKey(eventData.customButton)) {
        _customAxisButton = eventData.customButton;
      } else {
        return;
      }
      // Lists only the types Dics holds; with neither Drag nor Rotate, an empty list still
      // replaces the BeginDrag entry.
      List<ActiveCursorInfo> activeCursorInfos = new List<ActiveCursorInfo>();
      if (Agent.ViewModel.Dics.ContainsKey(CursorType.Drag)) {
        activeCursorInfos.Add(new ActiveCursorInfo(CursorType.Drag, true));
      }
      if (Agent.ViewModel.Dics.ContainsKey(CursorType.Rotate)) {
        activeCursorInfos.Add(new ActiveCursorInfo(CursorType.Rotate, true));
      }
      // Filled before CursorType is written, so a reader reacting to the new code finds this
      // event's list already in place.
      Agent.ViewModel.ViewCursorDic[ViewModelCursorType.BeginDrag] = activeCursorInfos;
      Agent.ViewModel.CursorType = 1;
    }

    /// <summary>
    /// Example: with an empty dictionary a press from "b" is followed as "mastercontrol0", so later
    /// drags reporting "b" return here.
    /// </summary>
    public void OnDrag(SRVLCustomEventData eventData) {
      if (_customAxisButton != eventData.customButton)
        return;
      Agent.ViewModel.HandIndex = eventData.handle;
      Agent.ViewModel.CursorType = 2;
    }

    public void OnEndDrag(SRVLCustomEventData eventData) {
      if (_customAxisButton != eventData.customButton)
        return;
      // From here drag, click and release are ignored until OnDown or OnBeginDrag picks a button
      // again.
      _customAxisButton = "";
      Agent.ViewModel.HandIndex = eventData.handle;
      List<ActiveCursorInfo> activeCursorInfos = new List<ActiveCursorInfo>();
      if (Agent.ViewModel.Dics.ContainsKey(CursorType.Drag)) {
        activeCursorInfos.Add(new ActiveCursorInfo(CursorType.Drag, false));
      }
      if (Agent.ViewModel.Dics.ContainsKey(CursorType.Rotate)) {
        activeCursorInfos.Add(new ActiveCursorInfo(CursorType.Rotate, false));
      }
      Agent.ViewModel.ViewCursorDic[ViewModelCursorType.ExitDrag] = activeCursorInfos;
      Agent.ViewModel.CursorType = 3;
    }

    public void OnPointerClick(SRVLCustomEventData eventData) {
    }

    /// <summary>
    /// Besides writing code 4, passes the click's screen and world positions and hand index to the
    /// agent's callbacks; an agent that is not an SRInteractiveComponent skips that call.
    /// </summary>
    public void OnClick(SRVLCustomEventData eventData) {
      if (_customAxisButton != eventData.customButton)
        return;
      Agent.ViewModel.HandIndex = eventData.handle;
      Agent.ViewModel.CursorType = 4;
      // The cursor's callbacks (011's CursorRegister.Bind) hear the click, as a click performance's do.
      (Agent as SRInteractiveComponent)?.CallBackInvoke(eventData.customButton, new SRInteractiveData { m_strInteractiveType = InteractiveType.Click,
        m_v2ScreenPosition = eventData.position, m_v3WorldPosition = eventData.pointerPressRaycast.worldPosition, m_nVrHandIndex = eventData.handle });
    }

    public void OnPointerEnter(SRVLCustomEventData eventData) {
    }

    /// <summary>
    /// Enter and exit are not gated by button or dictionary, so every such event updates the view
    /// model.
    /// </summary>
    public void OnEnter(SRVLCustomEventData eventData) {
      Agent.ViewModel.HandIndex = eventData.handle;
      List<ActiveCursorInfo> activeCursorInfos = new List<ActiveCursorInfo>();
      activeCursorInfos.Add(new ActiveCursorInfo(CursorType.Enter, true));
      Agent.ViewModel.ViewCursorDic[ViewModelCursorType.PointerEnter] = activeCursorInfos;
      Agent.ViewModel.CursorType = 5;
    }

    public  void OnPointerDown(SRVLCustomEventData eventData) {
    }

    public void OnDown(SRVLCustomEventData eventData) {
      if (dicInteractiveInfo.Count == 0) {
        _customAxisButton = "mastercontrol0";
      } else if (dicInteractiveInfo.ContainsKey(eventData.customButton)) {
        _customAxisButton = eventData.customButton;
      } else {
        return;
      }
      Agent.ViewModel.HandIndex = eventData.handle;

      List<ActiveCursorInfo> activeCursorInfos = new List<ActiveCursorInfo>();
      activeCursorInfos.Add(new ActiveCursorInfo(CursorType.Click, true));
      Agent.ViewModel.ViewCursorDic[ViewModelCursorType.PointerDown] = activeCursorInfos;
      Agent.ViewModel.CursorType = 7;
    }

    public void OnPointerUp(SRVLCustomEventData eventData) {
    }

    public  void OnPointerExit(SRVLCustomEventData eventData) {
    }

    public void OnExit(SRVLCustomEventData eventData) {
      Agent.ViewModel.HandIndex = eventData.handle;
      List<ActiveCursorInfo> activeCursorInfos = new List<ActiveCursorInfo>();
      activeCursorInfos.Add(new ActiveCursorInfo(CursorType.Enter, false));
      Agent.ViewModel.ViewCursorDic[ViewModelCursorType.PointerExit] = activeCursorInfos;
      Agent.ViewModel.CursorType = 6;
    }

    /// <summary>
    /// Does not clear the followed button, so drags from that button still pass after a release.
    /// </summary>
    public void OnUp(SRVLCustomEventData eventData) {
      if (_customAxisButton != eventData.customButton)
        return;
      Agent.ViewModel.HandIndex = eventData.handle;

      List<ActiveCursorInfo> activeCursorInfos = new List<ActiveCursorInfo>();
      activeCursorInfos.Add(new ActiveCursorInfo(CursorType.Click, false));
      Agent.ViewModel.ViewCursorDic[ViewModelCursorType.PointerUp] = activeCursorInfos;
      Agent.ViewModel.CursorType = 8;
    }
  }
}
