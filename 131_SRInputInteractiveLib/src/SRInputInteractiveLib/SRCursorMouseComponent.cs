/*
 * Turns mouse and touch pointer events into cursor feedback. Each handler sets the view model's
 * CursorType, and where a prefab name is registered for that cursor type in dics, it activates or
 * deactivates that prefab on the left-hand cursor through CursorUtility. Touch handlers forward to
 * their pointer counterparts. A drag is followed from begin to end by remembering its button in
 * _customAxisButton, and Handle keeps the handle of the latest handled event for GetHandIndex.
 */
using MinoLix;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputPerformanceLib;
using System.Collections.Generic;

namespace SRInputInteractiveLib
{
    [Autofac.Register(typeof(ISRCursorComponent), "Mouse")]
    class SRCursorMouseComponent : SRInteractiveComponent, ISRCursorComponent, ISRVLBeginDragHandler, ISRVLDragHandler, ISRVLEndDragHandler, ISRVLPointerClickHandler, ISRVLPointerEnterHandler, ISRVLPointerDownHandler, ISRVLPointerUpHandler, ISRVLPointerExitHandler, ISRTouchBeginDragHandler, ISRTouchDragHandler, ISRTouchEndDragHandler, ISRTouchClickHandler, ISRTouchEnterHandler, ISRTouchDownHandler, ISRTouchUpHandler, ISRTouchExitHandler
    {
        #region Method

        private int Handle = 0;

        /// <summary>
        /// 设置光标预设体
        /// </summary>
        /// <param name="type">光标类型</param>
        /// <param name="name">针对该类型光标预设体名称</param>
        public void Set(string type, string name)
        {
            // The type must match a CursorType member name exactly, or Enum.Parse throws. A second
            // Set for the same type replaces the earlier name.
            CursorType sctype = (CursorType)System.Enum.Parse(typeof(CursorType), type);
            dics[sctype] = name;
        }

        public override void Destroy()
        {
            base.Destroy();
            // Bindings are removed only after the base teardown has run.
            DataBinding.RemoveAllBindings();
        }

        private SRInputPerformanceLib.SRPerformanceCursorViewModel viewModel;
        /// <summary>
        /// Resolved from the container on first read, unless one was assigned before that.
        /// </summary>
        public SRPerformanceCursorViewModel ViewModel { get { if (viewModel == null) viewModel = Autofac.ResolutionExtensions.Resolve<SRPerformanceCursorViewModel>(Autofac.DependencyInjection.Container); return viewModel; } set { viewModel = value; } }

        public void OnBeginDrag(SRVLCustomEventData eventData)
        {
            // Handle is taken even when the drag is then ignored.
            Handle = eventData.handle;
            // With no interaction info, drags are tracked on the default button. Otherwise a drag
            // is adopted only if its button is known; if not, it is ignored.
            if (_dicInteractiveInfo.Count == 0)
            {
                _customAxisButton = "mastercontrol0";
            }
            else
            {
                if (_dicInteractiveInfo.ContainsKey(eventData.customButton))
                {
                    _customAxisButton = eventData.customButton;
                }
                else
                {
                    return;
                }
            }
            // The Drag prefab is preferred and the Rotate prefab is the fallback. OnEndDrag checks
            // them in the same order, so the same prefab is turned off.
            ViewModel.CursorType = (int)CursorType.Drag;
            if (dics.ContainsKey(CursorType.Drag))
            {
                CursorUtility.Instance.SetActiveCursor(dics[CursorType.Drag], (int)SRInputDeviceLib.HandType.LeftHand);
            }
            else if (dics.ContainsKey(CursorType.Rotate))
            {
                CursorUtility.Instance.SetActiveCursor(dics[CursorType.Rotate], (int)SRInputDeviceLib.HandType.LeftHand);
            }
        }
        public void OnDrag(SRVLCustomEventData eventData)
        {
            // Only the drag adopted in OnBeginDrag updates the cursor; drags from other buttons
            // are ignored.
            if (_customAxisButton == eventData.customButton)
            {
                Handle = eventData.handle;

                ViewModel.CursorType = (int)CursorType.Dragging;
            }
        }
        public void OnEndDrag(SRVLCustomEventData eventData)
        {
            if (_customAxisButton == eventData.customButton)
            {
                // Clearing the button ends the tracked drag, so later drag events from it are
                // ignored until the next begin.
                _customAxisButton = "";
                Handle = eventData.handle;

                ViewModel.CursorType = (int)CursorType.EndDrag;
                if (dics.ContainsKey(CursorType.Drag))
                {
                    CursorUtility.Instance.DisactiveCursor(dics[CursorType.Drag], (int)SRInputDeviceLib.HandType.LeftHand);
                }
                else if (dics.ContainsKey(CursorType.Rotate))
                {
                    CursorUtility.Instance.DisactiveCursor(dics[CursorType.Rotate], (int)SRInputDeviceLib.HandType.LeftHand);
                }
            }
        }
        public void OnPointerClick(SRVLCustomEventData eventData)
        {
            Handle = eventData.handle;

            // A click only changes the view model state; no prefab is swapped.
            ViewModel.CursorType = (int)CursorType.PointerClick;
        }
        public void OnPointerDown(SRVLCustomEventData eventData)
        {
            Handle = eventData.handle;

            ViewModel.CursorType = (int)CursorType.PointerDown;
            // Down and up share the Click prefab, and enter and exit share the Enter prefab, so
            // each pair turns the same cursor on and off.
            if (dics.ContainsKey(CursorType.Click))
            {
                CursorUtility.Instance.SetActiveCursor(dics[CursorType.Click], (int)SRInputDeviceLib.HandType.LeftHand);
            }
        }

        public void OnPointerEnter(SRVLCustomEventData eventData)
        {
            Handle = eventData.handle;
            ViewModel.CursorType = (int)CursorType.PointerEnter;
            if (dics.ContainsKey(CursorType.Enter))
            {
                CursorUtility.Instance.SetActiveCursor(dics[CursorType.Enter], (int)SRInputDeviceLib.HandType.LeftHand);
            }
        }
        public void OnPointerExit(SRVLCustomEventData eventData)
        {
            Handle = eventData.handle;
            ViewModel.CursorType = (int)CursorType.PointerExit;
            if (dics.ContainsKey(CursorType.Enter))
            {
                CursorUtility.Instance.DisactiveCursor(dics[CursorType.Enter], (int)SRInputDeviceLib.HandType.LeftHand);
            }
        }
        public void OnPointerUp(SRVLCustomEventData eventData)
        {
            Handle = eventData.handle;

            ViewModel.CursorType = (int)CursorType.PointerUp;
            if (dics.ContainsKey(CursorType.Click))
            {
                CursorUtility.Instance.DisactiveCursor(dics[CursorType.Click], (int)SRInputDeviceLib.HandType.LeftHand);
            }
        }
        public void OnTouchBeginDrag(SRVLCustomEventData eventData)
        {
            // Each touch handler forwards to the matching pointer handler, so touch and mouse
            // events drive the cursor the same way.
            OnBeginDrag(eventData);
        }

        public void OnTouchDrag(SRVLCustomEventData eventData)
        {
            OnDrag(eventData);
        }

        public void OnTouchEndDrag(SRVLCustomEventData eventData)
        {
            OnEndDrag(eventData);
        }

        public void OnTouchClick(SRVLCustomEventData eventData)
        {
            OnPointerClick(eventData);
        }

        public void OnTouchEnter(SRVLCustomEventData eventData)
        {
            OnPointerEnter(eventData);
        }

        public void OnTouchDown(SRVLCustomEventData eventData)
        {
            OnPointerDown(eventData);
        }

        public void OnTouchUp(SRVLCustomEventData eventData)
        {
            OnPointerUp(eventData);
        }

        public void OnTouchExit(SRVLCustomEventData eventData)
        {
            OnPointerExit(eventData);
        }

        public override SRPerformanceMigrateDataBase GetDataToBeMigrate()
        {
            SRCursorMigrateData data = new SRCursorMigrateData();
            data.CopyFromBaseData(base.GetDataToBeMigrate());
            // The prefab table is the only state this class adds to the migrated data.
            data.dics = dics;
            return data;


        }


        public override void MigrateData(SRPerformanceMigrateDataBase data)
        {
            base.MigrateData(data);

            SRCursorMigrateData cursorData = data as SRCursorMigrateData;
            // After migration the prefab table comes from the other instance, replacing any names
            // set here.
            dics = cursorData.dics;
        }
        #endregion Method

        #region Field
        private string _customAxisButton = "";
        /// <summary>
        /// 光标自定义光标预设体表：这份数据在迁移
        /// </summary>
        private Dictionary<CursorType, string> dics = new Dictionary<CursorType, string>();
        /// <summary>
        /// Handle of the last event that was processed; 0 before any event arrives.
        /// </summary>
        public int GetHandIndex()
        {
            return Handle;
        }

        #endregion Field
    }
}
