/*
 * Tracks touch gestures each frame, both for the objects that fingers have selected and for one
 * shared common event object, then runs the queued gesture events. Update refreshes the finger
 * data and asks GetPointerGameObjectList which objects are selected; that call also drops or
 * disables managers for objects no longer selected. It then feeds each chosen object its own
 * fingers through GetGameObjectFingerList and UpdateObjectGesture, and feeds the global manager
 * all fingers. SRGestureExecuteManager.ActiveType decides whether the per-object pass, the global
 * pass or both run, and ExecuteEvents is called last. Every finger list handed out is the one
 * shared FingerTouches instance, refilled on each call.
 */
using System;
using System.Collections.Generic;
using Autofac;
using MinoLix.VLEventSystems;
using SRInputEventSystemLib;
using UnityEngine;

namespace MinoLix.InputModule
{
    [Autofac.RegisterAttribute(typeof(ISRGestureEventDataManager), "SRGestureEventDataManager")]
    public class SRGestureEventDataManager:ISRGestureEventDataManager
    {
        #region Fields

        /// <summary>
        /// Holds one gesture manager per selected object, each resolved fresh from the container.
        /// Entries are added by GetPointerGestureData and removed when an object stops being
        /// selected in multi-touch mode or when all touches end.
        /// </summary>
        Dictionary<GameObject, ISRGesturesManager> PointerGestureData=new Dictionary<GameObject, ISRGesturesManager>();
        /// <summary>
        /// A single manager that is fed every touch against the common event object.
        /// </summary>
        ISRGesturesManager GlobalGestureData = DependencyInjection.Container.ResolveKeyed<ISRGesturesManager>("SRGesturesManager");

        /// <summary>
        /// Shared finger list. GetGameObjectFingerList clears and refills this same instance on
        /// each call, so a returned list is only valid until the next call.
        /// </summary>
        ISRFingerList FingerTouches = DependencyInjection.Container .ResolveKeyed<ISRFingerList>("SRFingerList");
        #endregion

        #region SRIGestureEventDataManager implementation

        /// <summary>
        /// Returns true when a touch's current raycast hit lies on a layer in PointerOverLayers. A
        /// pointerId of -1 checks every touch, and any other value checks only that finger id. With
        /// no touches it returns false.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            if (SRInputDeviceLib.SRVLInputManager.touchCount > 0)
            {
                if (pointerId == -1)
                {
                    foreach (var touch in SRInputDeviceLib.SRVLInputManager.touches)
                    {
                        var _pointerEventData = FingerTouches.GetPointerDataByFingerId (touch.fingerId);
                        var _gameObject = _pointerEventData?.pointerCurrentRaycast.gameObject;
                        // Shift binds tighter than &, so this tests the object's layer bit in the
                        // mask. With UI on layer 5 the mask is 32, and an object on layer 5 gives
                        // 32 & 32 = 32.
                        if (_gameObject != null && ((PointerOverLayers & 1 << _gameObject.layer) > 0))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    var _pointerEventData = FingerTouches.GetPointerDataByFingerId (pointerId);
                    var  _gameObject =_pointerEventData?.pointerCurrentRaycast.gameObject;
                    if (_gameObject != null && ((PointerOverLayers & 1 << _gameObject.layer) > 0))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Bit mask of the layers that count as being over an object; it defaults to the UI layer
        /// alone.
        /// </summary>
        public int PointerOverLayers{ get; set;}=1 << LayerMask.NameToLayer("UI");


        #endregion

        public virtual void Update()
        {
            // Without a touch array, nothing is refreshed or executed this frame.
            if (SRInputDeviceLib.SRVLInputManager.touches == null)
            {
                return;
            }
            // Finger pointer data is refreshed before any selection or finger list is read below.
            FingerTouches.UpdateCustomEventData ();
            // When every finger has lifted, each gesture gets one last update with its current
            // finger list, and then all per-object state and the active type are reset. The rest
            // of Update still runs on this emptied state.
            if (SRInputDeviceLib.SRVLInputManager.touchCount == 0)
            {
                foreach (var item in PointerGestureData)
                {
                    UpdateObjectGesture(item.Key,GetGameObjectFingerList (item.Key,false));
                }
                GlobalGestureData.UpdateGesture (SREventFacade.eventObjManager.GetCommonEventObj ().gameobject, 
                    GetGameObjectFingerList (null,true));
                PointerGestureData.Clear ();

                FingerTouches.Clear ();
                SRGestureExecuteManager.ActiveType = SRGestureAcitveType.None;
            }

            List<GameObject > list = GetPointerGameObjectList ();
            // The per-object pass is skipped while a global gesture owns input.
            if (SRGestureExecuteManager.ActiveType != SRGestureAcitveType.Common)
            {
                if (SREventFacade.GestureMgr.MultiTouchSelect)
                {
                    foreach (var item in list)
                    {
                        GetPointerGestureData (item,true);
                        UpdateObjectGesture(item,GetGameObjectFingerList (item,false));
                    }
                }
                else
                {
                    // In single-select mode, if some object's gesture is already active or
                    // succeeded, only that object is updated this frame. Otherwise every selected
                    // object gets a manager and an update.
                    GameObject activedObj = null;
                    foreach (var item in PointerGestureData)
                    {
                        if(item.Value.IsGestureActive () || item.Value.IsGestureSucceed ())
                        {
                            activedObj = item.Key;
                            break ;
                        }
                    }
                    foreach (var item in list)
                    {
                        if (activedObj != null)
                        {
                            if (item == activedObj)
                            {
                                GetPointerGestureData (item,true);
                                UpdateObjectGesture(item,GetGameObjectFingerList (item,false));
                                break ;
                            }
                        }
                        else
                        {
                            GetPointerGestureData (item,true);
                            UpdateObjectGesture(item,GetGameObjectFingerList (item,false));
                        }

                    }
                }
            }


            // The global pass is skipped while an object gesture owns input; with None, both
            // passes run.
            if (SRGestureExecuteManager.ActiveType != SRGestureAcitveType.Target)
            {
                GlobalGestureData.UpdateGesture (SREventFacade.eventObjManager.GetCommonEventObj().gameobject, 
                    GetGameObjectFingerList (null,true));
            }
            // Queued events run only after both passes, filtered by the active type.
            SRGestureExecuteManager.ExecuteEvents ();
        }


        /// <summary>
        /// Objects without a manager are ignored.
        /// </summary>
        public void UpdateObjectGesture(GameObject pointer,ISRFingerList touchList)
        {
            if (PointerGestureData.ContainsKey (pointer))
            {
                PointerGestureData [pointer].UpdateGesture (pointer, touchList);
            }
        }

        public void SetObjectGestureEnable(GameObject pointer,bool enabled)
        {
            if (PointerGestureData.ContainsKey (pointer))
            {
                PointerGestureData [pointer].EnabledGesture = enabled;
            }
        }

        public bool IsAnyObjectGestrureActive ()
        {
            foreach (var item in PointerGestureData)
            {
                if (item.Value.IsGestureActive ())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the objects currently selected by fingers. Before returning, it settles the
        /// managers of objects that dropped out: each one gets a final update with an emptied
        /// finger list.
        /// </summary>
        public List<GameObject> GetPointerGameObjectList()
        {
            List<GameObject> list = new List<GameObject>();
            if (SREventFacade.GestureMgr.MultiTouchSelect)
            {
                list = FingerTouches.GetAllSelectObject();
                List<GameObject> temp= new List<GameObject> ();
                foreach(var item in PointerGestureData)
                {
                    if (!list.Contains (item.Key))
                    {
                        FingerTouches.ClearTouchList ();
                        UpdateObjectGesture (item.Key,FingerTouches);

                        temp.Add (item.Key);
                    }
                }
                // Removal waits until after the loop because a Dictionary cannot be changed while
                // it is being enumerated.
                foreach (var item in temp)
                {
                    PointerGestureData.Remove (item);
                }
            }
            else
            {
                // Single-select mode keeps the dropped manager but disables it, for the reason
                // given below.
                list=FingerTouches.GetAllSelectObject();

                foreach(var item in PointerGestureData)
                {
                    if (!list.Contains (item.Key))
                    {
                        FingerTouches.ClearTouchList ();
                        UpdateObjectGesture (item.Key,FingerTouches);
                        //把对象手势关闭是为防止下一帧触控点判断成同一个对象
                        //造成交互对象触发不同的两个对象
                        //原因：交互对象发送手势监听，这个手势眼里只有触发对象的触控点
                        //这个触发对象的触控点判断成下一个对象的触控点，使这个对象也触发了切换成另一个对象对应手势
                        SetObjectGestureEnable (item.Key,false);
                    }
                }
            }
            return list;

        }


        /// <summary>
        /// Adds a new container-resolved manager when the object has none and create is true. With
        /// create false and no entry, the indexer throws KeyNotFoundException.
        /// </summary>
        public ISRGesturesManager GetPointerGestureData(GameObject pointer,bool create)
        {
            if (!PointerGestureData.ContainsKey (pointer)&create)
            {
                ISRGesturesManager item = DependencyInjection.Container.ResolveKeyed<ISRGesturesManager>("SRGesturesManager");
                PointerGestureData.Add (pointer, item);
                return item;

            }
            return PointerGestureData [pointer];
        }

        /// <summary>
        /// Refills the shared FingerTouches and returns it. With multi-touch off, or with all set
        /// to true, it holds every current touch. Otherwise it holds the touches whose pointer data
        /// names pointer as triggerObject, plus touches with no triggerObject when pointer is the
        /// common event object. For example, finger 0 on a cube and finger 1 on nothing give the
        /// cube finger 0 and the common object finger 1.
        /// </summary>
        public ISRFingerList GetGameObjectFingerList(GameObject pointer, bool all=false)
        {
            FingerTouches.ClearTouchList ();
            if (!SREventFacade.GestureMgr.MultiTouchSelect|all)
            {
                FingerTouches.ClearTouchList ();
                foreach (var touch in SRInputDeviceLib.SRVLInputManager.touches)
                {
                    FingerTouches.AddTouch (touch);
                }
            }
            else
            {
                foreach (var item in FingerTouches.TouchPointerEventData)
                {
                    if (pointer == SREventFacade.eventObjManager.GetCommonEventObj().gameobject&&item.Value.triggerObject==null)
                    {
                        foreach (var t in SRInputDeviceLib.SRVLInputManager.touches)
                        {
                            if (item.Key == t.fingerId)
                            {
                                FingerTouches.AddTouch (t);
                            }
                        }
                    }
                    if (item.Value.triggerObject == pointer)
                    {
                        foreach (var t in SRInputDeviceLib.SRVLInputManager.touches)
                        {
                            if (item.Key == t.fingerId)
                            {
                                FingerTouches.AddTouch (t);
                            }
                        }
                    }
                }
            }

            return FingerTouches;
        }
    }
}
