/*
 * Connects script-level interaction requests to SRPerformanceFacade. The facade creates components
 * on a GameObject found under an info root and returns an integer id. Most other methods fetch the
 * component of the needed interface by that id and forward one call to it. Events flow the other
 * way: facade callbacks receive SRInteractiveData, store it in the data property, then call the
 * script's handlers, so a handler can read data while it runs. Components must be created before
 * they are configured, and setters using ?. do nothing when the id has no component of that
 * interface.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using SRInputInteractiveLib;
using SRInputPerformanceLib;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using AgentSystem;
using UnityEngine.EventSystems;

namespace ASEInteractive
{
    /// <summary>
    /// Marked for container registration as a single instance, so the data property, the callback
    /// caches and the blank-click actions belong to that one shared object.
    /// </summary>
    [global::Autofac.Register(Singleton = true)]
    internal class CInteractiveMgr : IInteractiveMgr
    {
        /// <summary>
        /// Last event payload handed to a dispatcher, set before any handler runs. Key and
        /// interactive-work dispatchers reset it to null afterwards, while SetCallBack and
        /// blank-click dispatchers leave it set.
        /// </summary>
        public SRInteractiveData data { get; set; }

        public void SetInteractiveComponentControl<T>(int id, bool bEnable) where T : ISRPerformance
        {
            // Looks up the component of type T registered under this id; when none is found, the
            // call does nothing.
            T remote = SRPerformanceFacade.GetPerformance<T>(id);

            if (remote != null)
            {
                remote.SetEnableCtrl(bEnable);
            }
        }

        /// <summary>
        /// This variant and AddPerformanceAutoReleaseInteractive pass strParam to the facade;
        /// AddAutoReleaseInteractive does not.
        /// </summary>
        public int AddPerformanceInteractive<T>(ILuaInteractiveInfo info) where T : ISRPerformance
        {
            Transform interactiveTrans;
            // A null or empty objPath targets the root itself, while any other value is a child
            // path resolved by FindChild relative to the root.
            if (info.objPath == null || info.objPath == "")
            {
                interactiveTrans = info.root.transform;
            }
            else
            {
                // If the path does not exist under the root, FindChild gives null and the
                // gameObject read below throws.
                interactiveTrans = info.root.transform.FindChild(info.objPath);
            }
            int nPerformaceId;
            // The facade builds the component on the resolved object, keyed by objPath, and writes
            // the new id through the out parameter, which becomes the handle for every later call.
            SRPerformanceFacade.CreatePerformance<T>(interactiveTrans.gameObject, info.objPath, info.strParam, out nPerformaceId);
            return nPerformaceId;
        }

        public int AddAutoReleaseInteractive<T>(ILuaInteractiveInfo info) where T : ISRPerformance
        {
            // Same target resolution as AddPerformanceInteractive.
            Transform interactiveTrans;
            if (info.objPath == null || info.objPath == "")
            {
                interactiveTrans = info.root.transform;
            }
            else
            {
                interactiveTrans = info.root.transform.FindChild(info.objPath);
            }
            GameObject objRoot = interactiveTrans.gameObject;
            int nPerformaceId = 0;
            // Uses the facade overload that takes no strParam. The id it writes is returned as is,
            // starting from 0.
            SRPerformanceFacade.CreatePerformance<T>(objRoot, info.objPath, out nPerformaceId);
            SRPerformanceFacade.GetPerformance<T>(objRoot);
            return nPerformaceId;
        }

        public int AddPerformanceAutoReleaseInteractive<T>(ILuaInteractiveInfo info) where T : ISRPerformance
        {
            // Forwards directly, so the component is created with strParam exactly as
            // AddPerformanceInteractive does.
            return AddPerformanceInteractive<T>(info);
        }

        /// <summary>
        /// Cache of event dispatchers keyed by component id and component type, so a component gets
        /// one dispatcher per type however often SetCallBack is called.
        /// </summary>
        Dictionary<string, Action<SRInteractiveData>> dataDict = new Dictionary<string, Action<SRInteractiveData>>();

        public void SetCallBack<T>(int id, ILuaInteractiveInfo info, string key = "") where T : ISRPerformance
        {
            // The key is the id's decimal text followed by the full type name. For example, id 12
            // gives "12" then the name, so the same id under two component interfaces yields two
            // separate entries.
            string strID = id.ToString() + typeof(T).ToString();
            // Only the first call for a key builds a dispatcher. Later calls with a different info
            // reuse the handlers captured from the first info and only bind the cached delegate
            // again under the given key.
            if (!dataDict.ContainsKey(strID))
            {
                // The lambda is kept in the public Callback field before it goes into the cache,
                // so Callback always refers to the most recently built dispatcher.
                Callback = (SRInteractiveData Info) =>
                {
                    // A null payload is ignored, and data keeps its previous value.
                    if (Info != null)
                    {
                        this.data = Info;
                        // The click, press, drop and double-click handlers do not depend on
                        // m_strType, so each one that is set runs for every non-null event this
                        // component reports.
                        if (info.OnClick != null)
                            info.OnClick(Info.m_strPath, "", Info.m_v2ScreenPosition, Info.m_v3WorldPosition, Info.m_strParam);

                        if (info.OnPress != null)
                            info.OnPress(Info.m_strPath, Info.m_v2ScreenPosition, Info.m_v3WorldPosition);

                        if (info.OnDrop != null)
                            info.OnDrop(Info.m_strPath, Info.m_v2ScreenPosition, Info.m_v3WorldPosition);

                        if (info.OnDbClick != null)
                            info.OnDbClick(Info.m_strPath, Info.m_v2ScreenPosition, Info.m_v3WorldPosition);

                        // Exactly one of the enter or exit handlers can fire per event. A payload
                        // with m_bEnter false reaches OnMoveExit even when the event is not about
                        // hovering.
                        if (Info.m_bEnter)
                        {
                            if (info.OnMoveEnter != null)
                                info.OnMoveEnter(Info.m_bEnter);
                        }
                        else
                        {
                            if (info.OnMoveExit != null)
                                info.OnMoveExit(Info.m_bEnter);
                        }

                        // Drag phases are chosen by exact, case-sensitive strings. The drag, shake
                        // and rotate chains are separate if blocks, but since their strings
                        // differ, at most one phase handler among the nine runs per event.
                        if (Info.m_strType == "BeginMove")
                        {
                            if (info.OnDragBegin != null)
                                info.OnDragBegin(Info.m_strPath, Info.m_strType, Info.m_v3WorldPosition, Info.m_v3Offset, Info.m_bFocus, Info.m_strParam);
                        }
                        else if (Info.m_strType == "Moving")
                        {
                            if (info.OnDrag != null)
                                info.OnDrag(Info.m_strPath, Info.m_strType, Info.m_v3WorldPosition, Info.m_v3Offset, Info.m_bFocus, Info.m_strParam);
                        }
                        else if (Info.m_strType == "EndMove")
                        {
                            if (info.OnDragEnd != null)
                                info.OnDragEnd(Info.m_strPath, Info.m_strType, Info.m_v3WorldPosition, Info.m_v3Offset, Info.m_bFocus, Info.m_strParam);
                        }

                        // Shake phases receive Euler angles and progress instead of a world
                        // position.
                        if (Info.m_strType == "BeginShake")
                        {
                            if (info.OnShakeBegin != null)
                                info.OnShakeBegin(Info.m_strPath, Info.m_strType, Info.m_v3EulerAngles, Info.m_v3Offset, Info.m_fProcess, Info.m_bFocus, Info.m_strParam);
                        }
                        else if (Info.m_strType == "Shaking")
                        {
                            if (info.OnShake != null)
                                info.OnShake(Info.m_strPath, Info.m_strType, Info.m_v3EulerAngles, Info.m_v3Offset, Info.m_fProcess, Info.m_bFocus, Info.m_strParam);
                        }
                        else if (Info.m_strType == "EndShake")
                        {
                            if (info.OnShakeEnd != null)
                                info.OnShakeEnd(Info.m_strPath, Info.m_strType, Info.m_v3EulerAngles, Info.m_v3Offset, Info.m_fProcess, Info.m_bFocus, Info.m_strParam);
                        }

                        // Rotate phases use "Rotate", not "Rotating", as the ongoing-phase string.
                        if (Info.m_strType == "BeginRotate")
                        {
                            if (info.OnRotateBegin != null)
                                info.OnRotateBegin(Info.m_strPath, Info.m_strType, Info.m_v3EulerAngles, Info.m_v3Offset, Info.m_fProcess, Info.m_bFocus, Info.m_strParam);
                        }
                        else if (Info.m_strType == "Rotate")
                        {
                            if (info.OnRotate != null)
                                info.OnRotate(Info.m_strPath, Info.m_strType, Info.m_v3EulerAngles, Info.m_v3Offset, Info.m_fProcess, Info.m_bFocus, Info.m_strParam);
                        }
                        else if (Info.m_strType == "EndRotate")
                        {
                            if (info.OnRotateEnd != null)
                                info.OnRotateEnd(Info.m_strPath, Info.m_strType, Info.m_v3EulerAngles, Info.m_v3Offset, Info.m_fProcess, Info.m_bFocus, Info.m_strParam);
                        }

                        // From here to the end, handlers are not gated by type: slider, position
                        // change, key, scroll and move-over handlers all run on every event when
                        // they are set.
                        if (info.OnSlider != null)
                            info.OnSlider(Info.m_strPath, Info.m_v3Offset, Info.m_fProcess, Info.m_strType, Info.m_bFocus, Info.m_strParam);

                        if (info.OnPositionChange != null)
                            info.OnPositionChange(Info.m_strPath, Info.m_v3WorldPosition, Info.m_v3Offset);

                        // KeyDown and KeyUp both get the same keyCode with no check of direction,
                        // so both fire together when both are set.
                        if (info.OnKeyDown != null)
                            info.OnKeyDown(Info.m_strPath, Info.keyCode);

                        if (info.OnKeyUp != null)
                            info.OnKeyUp(Info.m_strPath, Info.keyCode);

                        if (info.OnScroll != null)
                            info.OnScroll(Info.m_strPath, Info.ScrollDelta);

                        if (info.OnMoveOver != null)
                            info.OnMoveOver(Info.m_strPath, Info.mouseDelta, Info.m_v2ScreenPosition);
                    }
                };
                dataDict.Add(strID, Callback);
            }
            // The lookup runs on every call, even on a cache hit. If the id has no component of
            // type T, nothing is bound, but the cache entry stays.
            T remote = SRPerformanceFacade.GetPerformance<T>(id);
            remote?.SetCallBack(key, dataDict[strID]);
        }

        /// <summary>
        /// Public so callers can reach the dispatcher built by the latest SetCallBack; it is
        /// overwritten each time a new cache entry is made.
        /// </summary>
        public System.Action<SRInteractiveData> Callback;

        public ISREventObject GetIObjectbyGameObject(GameObject obj)
        {
            // Resolves the input system's event object wrapping a GameObject. The climb
            // ignore-list methods below rely on it.
            return SREventFacade.eventObjManager.GetEventObjectByGameObject(obj);
        }

        public void RemoveAllInteractives(GameObject obj)
        {
            SRPerformanceFacade.RemoveAllInteractives(obj);
        }

        /// <summary>
        /// Parameters arrive as max then min, but the component takes min then max, so they are
        /// swapped here. The integer is cast straight to RotateType.
        /// </summary>
        public void SetRotateRange(int id, int PlaneType, float Max, float Min)
        {
            SRInputPerformanceLib.SRPerformanceFacade.GetPerformance<ISRRotateComponent>(id)
                ?.SetAngleRange((SRInputInteractiveLib.RotateType)PlaneType, Min, Max);
        }

        public void SetPartSliderRange(int id, int axisIndex, float max, float min)
        {
            // Same max/min swap as SetRotateRange, with the integer cast to SliderType.
            SRInputPerformanceLib.SRPerformanceFacade.GetPerformance<ISRPartSliderComponent>(id)
                ?.SetPartSliderRange((SRInputInteractiveLib.SliderType)axisIndex, min, max);
        }

        public void SetMoveBounds(int id, Vector3 Center, Vector3 size)
        {
            // Bounds are given as a center and a full size.
            SRInputPerformanceLib.SRPerformanceFacade.GetPerformance<ISRMoveComponent>(id)?.SetBounds(Center, size);
        }

        public void SetMovePlane(int id, int planeType, Vector3 point)
        {
            // The integer is cast to PlaneType, and point fixes where the plane lies; the overload
            // below takes an explicit normal instead.
            SRInputPerformanceLib.SRPerformanceFacade.GetPerformance<ISRMoveComponent>(id)
                ?.SetMovePlane((SRInputInteractiveLib.PlaneType)planeType, point);
        }

        public void SetMovePlane(int id, Vector3 normal, Vector3 point)
        {
            SRInputPerformanceLib.SRPerformanceFacade.GetPerformance<ISRMoveComponent>(id)?.SetMovePlane(normal, point);
        }

        public void SetIsKeepOriginalOffset(int id, bool isKeep)
        {
            SRInputPerformanceLib.SRPerformanceFacade.GetPerformance<ISRMoveComponent>(id)?.SetIsKeepOriginalOffset(isKeep);
        }

        public void SetPrisonLock(int id, bool isLock)
        {
            var move = SRInputPerformanceLib.SRPerformanceFacade.GetPerformance<ISRMoveComponent>(id);
            if (move != null)
            {
                // Set only when a move component exists for the id.
                move.IsPrisonLock = isLock;
            }
        }

        public void SetPrisonLimit(int id, Vector3 center, Vector3 size, Vector3 anchor, Vector3 angle)
        {
            // Unity Bounds takes a full size, so center (0,1,0) with size (2,2,2) spans from
            // (-1,0,-1) to (1,2,1).
            Bounds target = new Bounds(center, size);
            SRInputPerformanceLib.SRPerformanceFacade.GetPerformance<ISRMoveComponent>(id)?.SetPrisonLimit(target, anchor, angle);
        }

        public void ClearPrisonLimit(int id)
        {
            // Calls the same ClearLimitArea as ClearLimitArea(id) further down, so both methods
            // have the same effect on the component.
            SRInputPerformanceLib.SRPerformanceFacade.GetPerformance<ISRMoveComponent>(id)?.ClearLimitArea();
        }

        public void SetMutilHandleControlSupport<T>(int id, bool isSupport) where T : ISRPerformance
        {
            // Works on whichever component type T names, unlike the fixed-type setters around it.
            SRInputPerformanceLib.SRPerformanceFacade.GetPerformance<T>(id)?.SetMutilHandleControlSupport(isSupport);
        }

        public void SetRotateOffset(int id, float angel)
        {
            SRInputPerformanceLib.SRPerformanceFacade.GetPerformance<ISRRotateComponent>(id)?.SetRotateOffset(angel);
        }

        public void SetRotateAxies(int id, int rotateAxies)
        {
            // The integer axis is cast directly to RotateType.
            SRInputPerformanceLib.SRPerformanceFacade.GetPerformance<ISRRotateComponent>(id)?.SetRotateAxies((SRInputInteractiveLib.RotateType)rotateAxies);
        }

        #region 点击空白交互
        /// <summary>
        /// Only one blank-click action is kept, so AddClickBlank replaces any earlier action,
        /// whatever the key.
        /// </summary>
        private Action ClickBlankAction = null;
        private void ActionClickBlank(SRInteractiveData data)
        {
            this.data = data;
            ClickBlankAction?.Invoke();
        }

        public void AddClickBlank(string key, Action action)
        {
            this.ClickBlankAction = action;
            // Registers the instance method rather than the action itself, so the facade always
            // holds a delegate that can be matched again later.
            SRPerformanceFacade.AddClickBlank(key, ActionClickBlank);
        }

        public void DelClickBlank(string key, Action action)
        {
            this.ClickBlankAction = action;
            // Delegates made from the same instance method of the same object compare equal, which
            // lets the facade find and remove what AddClickBlank registered under this key.
            SRPerformanceFacade.DelClickBlank(key, ActionClickBlank);
        }
        #endregion

        #region 双击空白交互
        /// <summary>
        /// Single stored action for double-clicks on empty space; it works the same way as the
        /// click-blank region above.
        /// </summary>
        Action DBClickBlankAction = null;
        private void ActionDBClickBlank(SRInteractiveData data)
        {
            this.data = data;
            DBClickBlankAction?.Invoke();
        }

        public void AddDoubleClickBlank(string key, Action action)
        {
            this.DBClickBlankAction = action;
            SRPerformanceFacade.AddDoubleClickBlank(key, ActionDBClickBlank);
        }

        public void DelDoubleClickBlank(string key, Action action)
        {
            this.DBClickBlankAction = action;
            // Removes the delegate built from the same instance method that AddDoubleClickBlank
            // registered.
            SRPerformanceFacade.DelDoublicClickBlank(key, ActionDBClickBlank);
        }
        #endregion

        #region 按键事件交互
        public void AddKeysClick(HashSet<VLKeyCode> keycodes, Action<string, float> action)
        {
            // Each call wraps the action in a new lambda. While the action runs, data holds the
            // payload, and it is reset to null afterwards, so data is valid only inside the
            // action.
            SRPerformanceFacade.AddKeysClick(keycodes, (SRInteractiveData callback) =>
            {
                data = callback;
                // The action receives the event type string and the time held from
                // m_fContinueTime.
                action?.Invoke(callback.m_strType, callback.m_fContinueTime);
                data = null;
            }, 0f);
        }

        public void DelKeysClick(HashSet<VLKeyCode> keycodes)
        {
            // Passes the key set with null as the handler.
            SRPerformanceFacade.DelKeysClick(keycodes, null);
        }
        #endregion

        public void RegisterComponentCursor(int id, string Type, string name)
        {
            SRPerformanceFacade.GetPerformance<ISRCursorComponent>(id)?.Set(Type, name);
        }

        public int GetHandIndex(int id)
        {
            // Returns 0 both when the cursor reports hand 0 and when the id has no cursor
            // component, so callers cannot tell the two apart.
            int index = 0;

            var cursor = SRPerformanceFacade.GetPerformance<ISRCursorComponent>(id);
            if (cursor != null)
            {
                index = cursor.GetHandIndex();
            }

            return index;
        }

        public SRPerformanceCursorViewModel GetViewModel(int id)
        {
            // Null when the id has no cursor component.
            return SRPerformanceFacade.GetPerformance<ISRCursorComponent>(id)?.ViewModel;
        }

        public void SetIgnoreGameObjects(int id, string[] paths)
        {
            // Sets ignored objects on the rotate component; SetMoveIgnorePartsByPath does the same
            // for the move component.
            SRPerformanceFacade.GetPerformance<ISRRotateComponent>(id)?.SetIgnoreGameObject(paths);
        }

        public void SetMoveIgnorePartsByPath(int id, string[] paths)
        {
            SRPerformanceFacade.GetPerformance<ISRMoveComponent>(id)?.SetIgnoreGameObject(paths);
        }

        public void SetMoveComponentClimbEnable(int id, bool enable)
        {
            SRPerformanceFacade.GetPerformance<ISRMoveComponent>(id)?.SetClimbEnable(enable);
        }

        /// <summary>
        /// Returns null when there is no move component, otherwise the area id the component
        /// assigns. Pass that id to RemoveLimitArea.
        /// </summary>
        public int? AddLimitArea(int id, int type, Vector2 min, Vector2 max)
        {
            // The integer is cast to PlaneType with no range check.
            PlaneType areaType = (PlaneType)type;
            return SRPerformanceFacade.GetPerformance<ISRMoveComponent>(id)?.AddLimitArea(areaType, min, max);
        }

        public void RemoveLimitArea(int id, int areaId)
        {
            SRPerformanceFacade.GetPerformance<ISRMoveComponent>(id)?.RemoveLimitArea(areaId);
        }

        public void ClearLimitArea(int id)
        {
            SRPerformanceFacade.GetPerformance<ISRMoveComponent>(id)?.ClearLimitArea();
        }

        public void RefreshLimitArea(int id)
        {
            SRPerformanceFacade.GetPerformance<ISRMoveComponent>(id)?.RefreshLimitArea();
        }

        public void AddIgnoreObject(int id, GameObject target)
        {
            // Calling gameObject on a GameObject returns the object itself. It is turned into an
            // event object, because the climb ignore list holds event objects.
            SRPerformanceFacade.GetPerformance<ISRMoveComponent>(id)?.AddClimbIgnoreObject(GetIObjectbyGameObject(target.gameObject));
        }

        public void RemoveIgnoreObject(int id, GameObject target)
        {
            SRPerformanceFacade.GetPerformance<ISRMoveComponent>(id)?.RemoveClimbIgnoreObject(GetIObjectbyGameObject(target.gameObject));
        }

        public void ClearIgnoreList(int id)
        {
            SRPerformanceFacade.GetPerformance<ISRMoveComponent>(id)?.ClearClimbIgnoreList();
        }

        public void SetRotateOffsetAngle(ulong id, string objpath, int rotateAxies, Vector3 v3Offeset)
        {
            // Finds the agent by id narrowed to int, then the child at objpath under that agent's
            // object. A missing agent or path throws.
            Transform tfm = AgentSystem.AgentSystem.singleton.manager.GetAgentById((int)id).agentObj.transform.FindChild(objpath);
            RotateType type = (RotateType)rotateAxies;

            // Reads world-space Euler angles, adds one offset component and writes them back. For
            // example, Rotate_Y with a current y of 30 and an offset.y of 15 sets y to 45.
            Vector3 eulerAngles = tfm.eulerAngles;

            // An axis value not listed in the switch leaves the transform unchanged.
            switch (type)
            {
                case RotateType.Rotate_X:
                    tfm.eulerAngles = new Vector3(eulerAngles.x, eulerAngles.y, eulerAngles.z + v3Offeset.z);
                    break;
                case RotateType.Rotate_Y:
                    tfm.eulerAngles = new Vector3(eulerAngles.x, eulerAngles.y + v3Offeset.y, eulerAngles.z);
                    break;
                case RotateType.Rotate_Z:
                    tfm.eulerAngles = new Vector3(eulerAngles.x + v3Offeset.x, eulerAngles.y, eulerAngles.z);
                    break;
            }
        }

        public void SetRotateObject(int id, GameObject rootgo, string objpath)
        {
            // objpath is resolved under rootgo; a path that is not found throws before the
            // component is touched.
            GameObject go = rootgo.transform.FindChild(objpath).gameObject;

            SRPerformanceFacade.GetPerformance<ISRRotateComponent>(id)?.SetRotateObject(go);
        }

        public void SetTimeLengthToGetSpeed(int id, float length)
        {
            SRPerformanceFacade.GetPerformance<ISRMoveComponent>(id)?.SetTimeLengthToGetSpeed(length);
        }

        public void EnableDragTimespeed(int id, bool enable)
        {
            SRPerformanceFacade.GetPerformance<ISRMoveComponent>(id)?.EnableTimespeed(enable);
        }

        public void SetTypeOfGetMoveSpeed(int id, int nType)
        {
        }

        /// <summary>
        /// Maps each script action to the wrapper registered with the facade, so removal can hand
        /// back the exact same delegate.
        /// </summary>
        Dictionary<Action<ulong, string, string, string>, Action<SRInteractiveData>> workDict = new Dictionary<Action<ulong, string, string, string>, Action<SRInteractiveData>>();

        public void AddInteractiveWork(Action<ulong, string, string, string> action)
        {
            Action<SRInteractiveData> work = (SRInteractiveData data) =>
            {
                // Resolves the agent that owns the interacted object; when there is none, agentid
                // stays 0.
                Agent agent = AgentSystem.AgentSystem.singleton.manager.GetAgentByObj(data.m_goInteractiveObj);
                ulong agentid = 0;
                if (agent != null)
                {
                    agentid = (ulong)agent.id;
                }
                string path = data.m_strPath;
                string type = data.m_strInteractiveType;

                // data is valid only while the action runs and is reset to null afterwards.
                this.data = data;
                action?.Invoke(agentid, path, type, data.m_strParam);
                this.data = null;
            };
            // Kept by the script's action so RemoveInteractiveWork removes this same delegate; an
            // action added again replaces its earlier delegate, as the facade keeps one only once.
            RemoveInteractiveWork(action);
            // A null action still has its wrapper registered with the facade, but it is not
            // stored, so RemoveInteractiveWork cannot remove it later.
            if (action != null)
                workDict[action] = work;
            SRPerformanceFacade.AddInteractiveOnWork(work);
        }

        public void RemoveInteractiveWork(Action<ulong, string, string, string> action)
        {
            Action<SRInteractiveData> work;
            // Does nothing for a null action or one that was never added.
            if (action != null && workDict.TryGetValue(action, out work))
            {
                workDict.Remove(action);
                SRPerformanceFacade.RemoveInteractiveOnWork(work);
            }
        }

        public void SetSupport(int nInteractiveId, SupportDevice device)
        {
            SRPerformanceFacade.GetPerformance<ISRRotateComponent>(nInteractiveId)?.SetSupport(device);
        }

        public void SetRotateMode(int nInteractiveId, SRInputInteractiveLib.RotateMode mode)
        {
            SRPerformanceFacade.GetPerformance<ISRRotateComponent>(nInteractiveId)?.SetRotateMode(mode);
        }

        public void SetPlaneRotateEnable(int nInteractiveId)
        {
            SRPerformanceFacade.GetPerformance<ISRRotateComponent>(nInteractiveId)?.SetPlaneRotateEnable();
        }

        public void SetGlobalClimbEnable(bool enable)
        {
            // A global switch on the factory manager, shared by all components rather than set per
            // id.
            SRPerformanceFacade.PerformanceFactoryMgr.GlobalEnableClimb = enable;
        }

        public void SetShakeAngleLimit(int nInteractiveId, float angle)
        {
            SRPerformanceFacade.GetPerformance<ISRShakeComponent>(nInteractiveId)?.SetAngleLimit(angle);
        }

        public void TransformPerformanceMode(string mode)
        {
            // Hands the mode string directly to the facade.
            SRPerformanceFacade.TransformPlatform(mode);
        }

        public void RemoveInteractive<T>(int id) where T : ISRPerformance
        {
            // Deletes the component of type T under this id.
            SRPerformanceFacade.DelPerformance<T>(id);
        }


        #region GuideLineView
        public void AddRaycastMethod(int nInteractiveId, string type, string method)
        {
            // Both strings go to the component unchanged; RemoveRaycastMethod takes the same pair.
            SRPerformanceFacade.GetPerformance<ISRGuideLineViewComponent>(nInteractiveId)?.AddRaycastMethod(type, method);
        }

        public Nullable<Vector3> GetFirstHitPoint(int nInteractiveId)
        {
            // Null when the id has no guide-line component; otherwise whatever the component
            // reports.
            return SRPerformanceFacade.GetPerformance<ISRGuideLineViewComponent>(nInteractiveId)?.GetFirstHitPoint();
        }

        public RaycastResult GetFirstResult(int nInteractiveId)
        {
            // From here on the calls have no null check, so an id without a guide-line component
            // throws NullReferenceException instead of doing nothing.
            return SRPerformanceFacade.GetPerformance<ISRGuideLineViewComponent>(nInteractiveId).GetFirstResult();
        }

        public Vector3 GetRaycastGravity(int nInteractiveId)
        {
            return SRPerformanceFacade.GetPerformance<ISRGuideLineViewComponent>(nInteractiveId).GetRaycastGravity();
        }

        public SRRaySegmentGeneratorMode GetRaycastMode(int nInteractiveId)
        {
            return SRPerformanceFacade.GetPerformance<ISRGuideLineViewComponent>(nInteractiveId).GetRaycastMode();
        }

        public float GetRaycastVelocity(int nInteractiveId)
        {
            return SRPerformanceFacade.GetPerformance<ISRGuideLineViewComponent>(nInteractiveId).GetRaycastVelocity();
        }

        public void RemoveAllMethod(int nInteractiveId)
        {
            // Clears all raycast methods, whereas RemoveModelMethod and RemoveRaycastMethod target
            // by type or by type and method.
            SRPerformanceFacade.GetPerformance<ISRGuideLineViewComponent>(nInteractiveId).RemoveAllMethod();
        }

        public void RemoveModelMethod(int nInteractiveId, string type)
        {
            SRPerformanceFacade.GetPerformance<ISRGuideLineViewComponent>(nInteractiveId).RemoveModelMethod(type);
        }

        public void RemoveRaycastMethod(int nInteractiveId, string type, string method)
        {
            SRPerformanceFacade.GetPerformance<ISRGuideLineViewComponent>(nInteractiveId).RemoveRaycastMethod(type, method);
        }

        public void SetBarrierLayerMask(int nInteractiveId, LayerMask mask)
        {
            SRPerformanceFacade.GetPerformance<ISRGuideLineViewComponent>(nInteractiveId).SetBarrierLayerMask(mask);
        }

        /// <summary>
        /// Color channels are passed separately, with alpha defaulting to 1.
        /// </summary>
        public void SetBarrierLineColor(int nInteractiveId, float r, float g, float b, float a = 1)
        {
            SRPerformanceFacade.GetPerformance<ISRGuideLineViewComponent>(nInteractiveId).SetBarrierLineColor(r, g, b, a);
        }

        public void SetDefaultLineColor(int nInteractiveId, float r, float g, float b, float a = 1)
        {
            SRPerformanceFacade.GetPerformance<ISRGuideLineViewComponent>(nInteractiveId).SetDefaultLineColor(r, g, b, a);
        }

        public void SetLineWidth(int nInteractiveId, float width)
        {
            SRPerformanceFacade.GetPerformance<ISRGuideLineViewComponent>(nInteractiveId).SetLineWidth(width);
        }

        public void SetRaycastGravity(int nInteractiveId, Vector3 gravity)
        {
            SRPerformanceFacade.GetPerformance<ISRGuideLineViewComponent>(nInteractiveId).SetRaycastGravity(gravity);
        }

        public void SetRaycastLayer(int nInteractiveId, LayerMask layer, bool oppositeLayer)
        {
            // oppositeLayer is passed along with the mask unchanged.
            SRPerformanceFacade.GetPerformance<ISRGuideLineViewComponent>(nInteractiveId).SetRaycastLayer(layer, oppositeLayer);
        }

        public void SetRaycastMode(int nInteractiveId, string type= "StraightLine")
        {
            // The mode is chosen by name, with "StraightLine" used when none is given.
            SRPerformanceFacade.GetPerformance<ISRGuideLineViewComponent>(nInteractiveId).SetRaycastMode(type);
        }

        public void SetRaycastVelocity(int nInteractiveId, float velocity)
        {
            SRPerformanceFacade.GetPerformance<ISRGuideLineViewComponent>(nInteractiveId).SetRaycastVelocity(velocity);
        }

        public void SetSegmentLength(int nInteractiveId, float length)
        {
            SRPerformanceFacade.GetPerformance<ISRGuideLineViewComponent>(nInteractiveId).SetSegmentLength(length);
        }

        public void SetShowLineEnable(int nInteractiveId, bool able)
        {
            // Turns line display on or off; SetShowLineOnHit below controls display based on hits.
            SRPerformanceFacade.GetPerformance<ISRGuideLineViewComponent>(nInteractiveId).SetShowLineEnable(able);
        }

        public void SetShowLineOnHit(int nInteractiveId, bool bHit)
        {
            SRPerformanceFacade.GetPerformance<ISRGuideLineViewComponent>(nInteractiveId).SetShowLineOnHit(bHit);
        }

        public void SetTargetLayerMask(int nInteractiveId, LayerMask mask)
        {
            SRPerformanceFacade.GetPerformance<ISRGuideLineViewComponent>(nInteractiveId).SetTargetLayerMask(mask);
        }
        #endregion
    }
}
