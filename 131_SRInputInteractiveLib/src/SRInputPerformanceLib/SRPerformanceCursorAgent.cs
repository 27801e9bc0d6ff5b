/*
 * Acts as a cursor component that takes pointer, touch, VR and VR-trigger events and hands each
 * one on to its manipulates, while keeping a cursor view bound to a cursor view model. The view
 * model and the view are pulled from the shared dependency injection container the first time they
 * are read. Init binds the two, SetView swaps in another keyed view, and Set and ResetCursor edit
 * the view model's cursor-name map and active flags. Each event handler walks manipulates.Values
 * and calls a shared manipulate method only on manipulates that implement that event family's
 * handler interface, so a manipulate opts into each input family on its own. SetSupportPlatform
 * hands the agent's interactive info table to every manipulate present when it is called.
 */
using Autofac;
using MinoLix.VLEventSystems;
using SRInputInteractiveLib;
using System;
using System.Collections.Generic;

namespace SRInputPerformanceLib
{
    [Register(typeof(ISRCursorComponent), "Agent")]
    public class SRPerformanceCursorAgent : BaseComponentAgent<ISRCursorManipulate>, ISRCursorComponent, ISRPerformance,
        ISRVLBeginDragHandler, ISRVLDragHandler, ISRVLEndDragHandler, ISRVLPointerClickHandler, ISRVLPointerEnterHandler, ISRVLPointerDownHandler, ISRVLPointerUpHandler, ISRVLPointerExitHandler,
        ISRTouchBeginDragHandler, ISRTouchDragHandler, ISRTouchEndDragHandler, ISRTouchClickHandler, ISRTouchEnterHandler, ISRTouchDownHandler, ISRTouchUpHandler, ISRTouchExitHandler,
        ISRVRBeginDragHandler, ISRVRDragHandler, ISRVREndDragHandler, ISRVRPointerClickHandler, ISRVRPointerEnterHandler, ISRVRPointerDownHandler, ISRVRPointerUpHandler, ISRVRPointerExitHandler,
        ISRVRTriggerBeginDragHandler, ISRVRTriggerDragHandler, ISRVRTriggerEndDragHandler, ISRVRTriggerPointerClickHandler, ISRVRTriggerPointerEnterHandler, ISRVRTriggerPointerDownHandler, ISRVRTriggerPointerUpHandler, ISRVRTriggerPointerExitHandler
    {
        /// <summary>
        /// Backing field, null until the ViewModel getter first runs or the setter assigns it.
        /// ResetCursor reads it directly, which works only because the ViewModel property is read
        /// just before.
        /// </summary>
        private SRPerformanceCursorViewModel viewModel;
        public SRPerformanceCursorViewModel ViewModel
        {
            get
            {
                // Resolved only once: later reads return the stored instance until the setter
                // replaces it.
                if(viewModel == null)
                {
                    viewModel = DependencyInjection.Container.Resolve<SRPerformanceCursorViewModel>();
                }
                return viewModel;
            }
            // Replacing the view model here does not rebind the current view. Only Init and
            // SetView call SetViewModel.
            set => viewModel = value;
        }

        /// <summary>
        /// Backing field read directly by SetView, so a view that was never resolved is not created
        /// just to be detached.
        /// </summary>
        private ISRCursorView cursorView;
        public ISRCursorView CursorView
        {
            get
            {
                if(cursorView == null)
                {
                    // With no view assigned, the view registered under the default key
                    // "CursorView" is used.
                    cursorView = DependencyInjection.Container.ResolveKeyed<ISRCursorView>("CursorView");
                }
                return cursorView;
            }

            // Assigning a view here does not give it the view model. Init and SetView do that
            // pairing.
            set => cursorView = value;
        }

        public SRPerformanceCursorAgent() : base()
        {
            // Set in the constructor, so the flag already holds when Init or any later base logic
            // reads it.
            IgnoreGlobalEvent = true;
        }

        public override void Init()
        {
            base.Init();
            // Reading CursorView and ViewModel here resolves any that are still null, so after
            // Init the view is always paired with the current view model.
            CursorView.SetViewModel(ViewModel);
        }

        public void SetView(string view)
        {
            // The field is used instead of the property. If no view exists yet, the
            // null-conditional skips the detach instead of resolving the default view only to
            // unbind it.
            cursorView?.RemoveViewModel();
            // Autofac's ResolveKeyed throws when nothing is registered under the given key. In
            // that case the old view has already lost its view model, and the field still holds
            // it.
            CursorView = DependencyInjection.Container.ResolveKeyed<ISRCursorView>(view);
            CursorView.SetViewModel(ViewModel);
        }

        public void Set(string type, string name)
        {
            // Enum.Parse with no ignoreCase argument is case-sensitive. It throws
            // ArgumentException for a name that matches no CursorType member, and
            // ArgumentNullException for null.
            CursorType cursorType = (CursorType)Enum.Parse(typeof(CursorType), type);
            // The indexer assignment stores the name under the parsed type, so calling Set twice
            // for one type leaves only the second name.
            ViewModel.Dics[cursorType] = name;
        }

        public void ResetCursor()
        {
            // Reading ViewModel here resolves the view model first, which is why the viewModel
            // field used inside the loop is non-null.
            foreach(var temp in ViewModel.ViewCursorDic)
            {
                foreach(var element in temp.Value)
                {
                    element.bActiveCursor = false;
                    // Each element is switched off through CursorUtility by the name that Set
                    // stored for its type and by the view model's hand index, so every type in
                    // ViewCursorDic needs a name in Dics.
                    CursorUtility.Instance.DisactiveCursor(viewModel.Dics[element.type], viewModel.HandIndex);
                }
            }
            // Reset to 0 after every element is cleared, and also when ViewCursorDic holds
            // nothing.
            ViewModel.CursorType = 0;
        }

        public override void SetSupportPlatform(List<string> platformList)
        {
            base.SetSupportPlatform(platformList);
            // Runs after the base call, so each manipulate gets the table that
            // base.SetSupportPlatform left in _dicInteractiveInfo. Manipulates added later are not
            // touched here.
            foreach (var manipulate in manipulates.Values)
            {
                manipulate.dicInteractiveInfo = _dicInteractiveInfo;
            }
        }

        public int GetHandIndex()
        {
            // Reads through the property, so the view model is resolved here if nothing else has
            // resolved it yet.
            return ViewModel.HandIndex;
        }

        /// <summary>
        /// Every handler below follows this shape: it visits manipulates.Values in the collection's
        /// order and forwards the same eventData to the ones that implement the family's interface.
        /// With no manipulates, nothing happens. An exception thrown by one manipulate stops
        /// delivery to those after it.
        /// </summary>
        public void OnBeginDrag(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if(manipulate is ISRVLBeginDragHandler)
                {
                    manipulate.OnBeginDrag(eventData);
                }
            }
        }

        public void OnDrag(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRVLDragHandler)
                {
                    manipulate.OnDrag(eventData);
                }
            }
        }

        public void OnEndDrag(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRVLEndDragHandler)
                {
                    manipulate.OnEndDrag(eventData);
                }
            }
        }

        /// <summary>
        /// Pointer click, enter, down, up and exit go to the shared OnClick, OnEnter, OnDown, OnUp
        /// and OnExit, so one manipulate method serves all four input families.
        /// </summary>
        public void OnPointerClick(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRVLPointerClickHandler)
                {
                    manipulate.OnClick(eventData);
                }
            }
        }

        public void OnPointerEnter(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRVLPointerEnterHandler)
                {
                    manipulate.OnEnter(eventData);
                }
            }
        }

        public void OnPointerDown(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRVLPointerDownHandler)
                {
                    manipulate.OnDown(eventData);
                }
            }
        }

        public void OnPointerUp(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRVLPointerUpHandler)
                {
                    manipulate.OnUp(eventData);
                }
            }
        }

        public void OnPointerExit(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRVLPointerExitHandler)
                {
                    manipulate.OnExit(eventData);
                }
            }
        }

        /// <summary>
        /// The touch family calls the same manipulate methods as the pointer family but is gated by
        /// the ISRTouch interfaces. A manipulate that implements only the pointer handlers receives
        /// no touch events.
        /// </summary>
        public void OnTouchBeginDrag(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRTouchBeginDragHandler)
                {
                    manipulate.OnBeginDrag(eventData);
                }
            }
        }

        public void OnTouchDrag(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRTouchDragHandler)
                {
                    manipulate.OnDrag(eventData);
                }
            }
        }

        public void OnTouchEndDrag(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRTouchEndDragHandler)
                {
                    manipulate.OnEndDrag(eventData);
                }
            }
        }

        /// <summary>
        /// A touch click goes to the same OnClick as a pointer click. The manipulate cannot tell
        /// the two apart except through eventData.
        /// </summary>
        public void OnTouchClick(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRTouchClickHandler)
                {
                    manipulate.OnClick(eventData);
                }
            }
        }

        public void OnTouchEnter(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRTouchEnterHandler)
                {
                    manipulate.OnEnter(eventData);
                }
            }
        }

        public void OnTouchDown(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRTouchDownHandler)
                {
                    manipulate.OnDown(eventData);
                }
            }
        }

        public void OnTouchUp(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRTouchUpHandler)
                {
                    manipulate.OnUp(eventData);
                }
            }
        }

        public void OnTouchExit(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRTouchExitHandler)
                {
                    manipulate.OnExit(eventData);
                }
            }
        }

        /// <summary>
        /// The VR family is gated by the ISRVR pointer interfaces, so it is kept apart from the
        /// pointer and touch handlers above.
        /// </summary>
        public void OnVRBeginDrag(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRVRBeginDragHandler)
                {
                    manipulate.OnBeginDrag(eventData);
                }
            }
        }

        public void OnVRDrag(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRVRDragHandler)
                {
                    manipulate.OnDrag(eventData);
                }
            }
        }

        public void OnVREndDrag(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRVREndDragHandler)
                {
                    manipulate.OnEndDrag(eventData);
                }
            }
        }

        /// <summary>
        /// VR pointer clicks also go to OnClick, filtered only by ISRVRPointerClickHandler.
        /// </summary>
        public void OnVRPointerClick(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRVRPointerClickHandler)
                {
                    manipulate.OnClick(eventData);
                }
            }
        }

        public void OnVRPointerEnter(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRVRPointerEnterHandler)
                {
                    manipulate.OnEnter(eventData);
                }
            }
        }

        public void OnVRPointerDown(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRVRPointerDownHandler)
                {
                    manipulate.OnDown(eventData);
                }
            }
        }

        public void OnVRPointerUp(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRVRPointerUpHandler)
                {
                    manipulate.OnUp(eventData);
                }
            }
        }

        public void OnVRPointerExit(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRVRPointerExitHandler)
                {
                    manipulate.OnExit(eventData);
                }
            }
        }

        /// <summary>
        /// VR trigger events use their own ISRVRTrigger interfaces. A manipulate that handles VR
        /// pointer events still needs these interfaces to receive trigger events.
        /// </summary>
        public void OnVRTriggerBeginDrag(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRVRTriggerBeginDragHandler)
                {
                    manipulate.OnBeginDrag(eventData);
                }
            }
        }

        public void OnVRTriggerDrag(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRVRTriggerDragHandler)
                {
                    manipulate.OnDrag(eventData);
                }
            }
        }

        public void OnVRTriggerEndDrag(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRVRTriggerEndDragHandler)
                {
                    manipulate.OnEndDrag(eventData);
                }
            }
        }

        public void OnVRTriggerPointerClick(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRVRTriggerPointerClickHandler)
                {
                    manipulate.OnClick(eventData);
                }
            }
        }

        public void OnVRTriggerPointerEnter(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRVRTriggerPointerEnterHandler)
                {
                    manipulate.OnEnter(eventData);
                }
            }
        }

        /// <summary>
        /// Trigger down, like the other trigger events, goes to the same OnDown used by the
        /// pointer, touch and VR families.
        /// </summary>
        public void OnVRTriggerPointerDown(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRVRTriggerPointerDownHandler)
                {
                    manipulate.OnDown(eventData);
                }
            }
        }

        public void OnVRTriggerPointerUp(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRVRTriggerPointerUpHandler)
                {
                    manipulate.OnUp(eventData);
                }
            }
        }

        /// <summary>
        /// Last of the 32 forwarding handlers, eight per family. A new event kind needs its
        /// interface added to the class declaration and a matching method with its own interface
        /// check.
        /// </summary>
        public void OnVRTriggerPointerExit(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRVRTriggerPointerExitHandler)
                {
                    manipulate.OnExit(eventData);
                }
            }
        }
    }
}
