/*
 * Turns VR ray and trigger pointer events into cursor state. Each handler stores the event's
 * handle, which GetHandIndex later returns, and writes a cursor-type code into the view model.
 * Begin/end drag, down/up and enter/exit handlers also show or hide a named cursor through
 * CursorUtility, using the names registered in dics through Set. Each trigger handler only
 * forwards to the matching ray handler. The dics table moves to a new component through
 * GetDataToBeMigrate and MigrateData.
 */
using Autofac;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using SRInputPerformanceLib;
using SRMathUtility;
using MinoLix.VLEventSystems;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace SRInputInteractiveLib
{
    /// <summary>
    /// VR输入模式的光标组件
    /// </summary>
    [RegisterAttribute(typeof(ISRCursorComponent), "VR")]
    class SRCursorVRComponent : SRInteractiveComponent,
        ISRCursorComponent
        , ISRVRBeginDragHandler
        , ISRVRRayEventSystemHandler
        , ISRVLEventSystemHandler
        , IEventSystemHandler
        , ISRVRDragHandler
        , ISRVREndDragHandler
         , ISRVRPointerClickHandler
         , ISRVRPointerEnterHandler
        , ISRVRPointerDownHandler
         , ISRVRPointerUpHandler
        , ISRVRPointerExitHandler
      , ISRVRTriggerBeginDragHandler
     , ISRVRTriggerEventSystemHandler
      , ISRVRTriggerDragHandler
      , ISRVRTriggerEndDragHandler
       , ISRVRTriggerPointerClickHandler
       , ISRVRTriggerPointerEnterHandler
      , ISRVRTriggerPointerDownHandler
       , ISRVRTriggerPointerUpHandler
       , ISRVRTriggerPointerExitHandler
    {
        /// <summary>
        /// Handle carried by the most recent event of any kind. It stays 0 until the first event
        /// arrives.
        /// </summary>
        private int Handle;

        private SRPerformanceCursorViewModel viewModel;

        /// <summary>
        /// Resolved from the dependency container on the first get. Setting null makes the next get
        /// resolve it again.
        /// </summary>
        public SRPerformanceCursorViewModel ViewModel
        {
            get
            {
                if (viewModel == null)
                    viewModel = DependencyInjection.Container.Resolve<SRPerformanceCursorViewModel>();
                return viewModel;
            }
            set { viewModel = value; }
        }

        /// <summary>
        /// 光标类型预设置
        /// </summary>
        /// <param name="type"></param>
        /// <param name="name"></param>
        public void Set(string type, string name)
        {
            // Enum.Parse is case-sensitive and throws ArgumentException when type is not a
            // CursorType member name. A second Set for the same type replaces the earlier name,
            // e.g. Set("Drag","a") then Set("Drag","b") leaves dics[Drag] = "b".
            MinoLix.VLEventSystems.CursorType loadType = (MinoLix.VLEventSystems.CursorType)Enum.Parse(typeof(MinoLix.VLEventSystems.CursorType), type);
            dics[loadType] = name;
        }

        /// <summary>
        /// 释放光标组件
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            // Bindings are removed after the base cleanup has run.
            DataBinding.RemoveAllBindings();
        }

        /// <summary>
        /// 射线拖拽操作开始时触发的事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnVRBeginDrag(SRVLCustomEventData eventData)
        {
            Handle = eventData.handle;
            ViewModel.CursorType = (int)SRPerforCursorType.Drag;
            if (eventData == null)
            {
                Debug.Log("SRVLCustomEventData转换失败");
            }
            // A Drag entry wins over Rotate, and Rotate is used only when no Drag name is
            // registered. With neither entry, only the view model changes and no cursor is shown.
            if (dics.ContainsKey(MinoLix.VLEventSystems.CursorType.Drag))
            {
                MinoLix.VLEventSystems.CursorUtility.Instance.SetActiveCursor(dics[MinoLix.VLEventSystems.CursorType.Drag], eventData.handle);
            }
            else if (dics.ContainsKey(MinoLix.VLEventSystems.CursorType.Rotate))
            {
                MinoLix.VLEventSystems.CursorUtility.Instance.SetActiveCursor(dics[MinoLix.VLEventSystems.CursorType.Rotate], eventData.handle);
            }
        }
        /// <summary>
        /// 射线拖拽进行时触发的事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnVRDrag(SRVLCustomEventData eventData)
        {
            // Called repeatedly during a drag. It only refreshes the handle and view-model state,
            // so the cursor chosen at begin drag stays active.
            Handle = eventData.handle;
            ViewModel.CursorType = (int)SRPerforCursorType.Dragging;
        }
        /// <summary>
        /// 射线拖拽操作结束时触发的事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnVREndDrag(SRVLCustomEventData eventData)
        {
            Handle = eventData.handle;
            ViewModel.CursorType = (int)SRPerforCursorType.EndDrag;
            if (eventData == null)
            {
                Debug.Log("SRVLCustomEventData转换失败");
            }
            // Uses the same Drag-then-Rotate choice as OnVRBeginDrag, so the cursor that was
            // activated is the one deactivated, as long as dics is not changed mid-drag.
            if (dics.ContainsKey(MinoLix.VLEventSystems.CursorType.Drag))
            {
                MinoLix.VLEventSystems.CursorUtility.Instance.DisactiveCursor(dics[MinoLix.VLEventSystems.CursorType.Drag], eventData.handle);
            }
            else if (dics.ContainsKey(MinoLix.VLEventSystems.CursorType.Rotate))
            {
                MinoLix.VLEventSystems.CursorUtility.Instance.DisactiveCursor(dics[MinoLix.VLEventSystems.CursorType.Rotate], eventData.handle);
            }
        }
        /// <summary>
        /// 按键单击时触发的事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnVRPointerClick(SRVLCustomEventData eventData)
        {
            // A click makes no cursor change. The Click cursor is shown and hidden by the down and
            // up handlers.
            Handle = eventData.handle;
            ViewModel.CursorType = (int)SRPerforCursorType.Click;
        }
        /// <summary>
        /// 按键按下时触发的事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnVRPointerDown(SRVLCustomEventData eventData)
        {
            Handle = eventData.handle;
            ViewModel.CursorType = (int)SRPerforCursorType.PointDown;
            if (eventData == null)
            {
                Debug.Log("SRVLCustomEventData转换失败");
            }
            // Shows the Click cursor for this handle. OnVRPointerUp hides it again.
            if (dics.ContainsKey(MinoLix.VLEventSystems.CursorType.Click))
            {
                MinoLix.VLEventSystems.CursorUtility.Instance.SetActiveCursor(dics[MinoLix.VLEventSystems.CursorType.Click], eventData.handle);
            }
        }
        /// <summary>
        /// 鼠标移入时触发的事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnVRPointerEnter(SRVLCustomEventData eventData)
        {
            Handle = eventData.handle;
            ViewModel.CursorType = (int)SRPerforCursorType.PointEnter;
            if (eventData == null)
            {
                Debug.Log("SRVLCustomEventData转换失败");
            }
            // The Enter cursor is paired with OnVRPointerExit, which hides the same name.
            if (dics.ContainsKey(MinoLix.VLEventSystems.CursorType.Enter))
            {
                MinoLix.VLEventSystems.CursorUtility.Instance.SetActiveCursor(dics[MinoLix.VLEventSystems.CursorType.Enter], eventData.handle);
            }

        }
        /// <summary>
        /// 鼠标移出时触发的事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnVRPointerExit(SRVLCustomEventData eventData)
        {
            Handle = eventData.handle;
            ViewModel.CursorType = (int)SRPerforCursorType.PointExit;
            if (eventData == null)
            {
                Debug.Log("SRVLCustomEventData转换失败");
            }
            //移出光标
            if (dics.ContainsKey(MinoLix.VLEventSystems.CursorType.Enter))
            {
                MinoLix.VLEventSystems.CursorUtility.Instance.DisactiveCursor(dics[MinoLix.VLEventSystems.CursorType.Enter], eventData.handle);
            }

        }
        /// <summary>
        /// 鼠标抬起按键时触发的事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnVRPointerUp(SRVLCustomEventData eventData)
        {
            Handle = eventData.handle;
            ViewModel.CursorType = (int)SRPerforCursorType.PointUp;

            if (eventData == null)
            {
                Debug.Log("SRVLCustomEventData转换失败");
            }
            // Hides the Click cursor that OnVRPointerDown showed for this handle.
            if (dics.ContainsKey(MinoLix.VLEventSystems.CursorType.Click))
            {
                MinoLix.VLEventSystems.CursorUtility.Instance.DisactiveCursor(dics[MinoLix.VLEventSystems.CursorType.Click], eventData.handle);
            }
        }
        /// <summary>
        /// 射线拖拽开始时触发的事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnVRTriggerBeginDrag(SRVLCustomEventData eventData)
        {
            // Each trigger handler forwards to its ray counterpart, so trigger events and ray
            // events produce identical cursor and view-model changes.
            OnVRBeginDrag(eventData);
        }
        /// <summary>
        /// 射线拖拽下触发的事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnVRTriggerDrag(SRVLCustomEventData eventData)
        {
            OnVRDrag(eventData);
        }
        /// <summary>
        /// 射线拖拽结束触发的事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnVRTriggerEndDrag(SRVLCustomEventData eventData)
        {
            OnVREndDrag(eventData);
        }
        /// <summary>
        /// 射线点击触发的事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnVRTriggerPointerClick(SRVLCustomEventData eventData)
        {
            OnVRPointerClick(eventData);
        }
        /// <summary>
        /// 射线进入触发的事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnVRTriggerPointerEnter(SRVLCustomEventData eventData)
        {
            OnVRPointerEnter(eventData);
        }
        /// <summary>
        /// 射线移出触发的事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnVRTriggerPointerExit(SRVLCustomEventData eventData)
        {
            OnVRPointerExit(eventData);
        }
        /// <summary>
        /// 射线按键按下触发的事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnVRTriggerPointerDown(SRVLCustomEventData eventData)
        {
            OnVRPointerDown(eventData);
        }
        /// <summary>
        /// 射线按键抬起触发的事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnVRTriggerPointerUp(SRVLCustomEventData eventData)
        {
            OnVRPointerUp(eventData);
        }

        public override SRPerformanceMigrateDataBase GetDataToBeMigrate()
        {
            // Copies the base migration data and then attaches dics. The dictionary is handed over
            // by reference, so old and new components share one table.
            var result = new SRCursorMigrateData();
            result.CopyFromBaseData(base.GetDataToBeMigrate());
            result.dics = dics;
            return result;
        }

        public override void MigrateData(SRPerformanceMigrateDataBase data)
        {
            base.MigrateData(data);
            // data must be an SRCursorMigrateData. Any other type makes the as-cast return null
            // and the next line throw.
            var target = data as SRCursorMigrateData;
            dics = target.dics;
        }
       
        /// <summary>
        /// Cursor type to cursor name, filled by Set. While it is empty, the handlers update only
        /// the view model.
        /// </summary>
        Dictionary<CursorType, string> dics = new Dictionary<CursorType, string>();

        /// <summary>
        /// Returns the handle of the latest event, not of any particular hand.
        /// </summary>
        public int GetHandIndex()
        {
            return Handle;
        }
    }
}
