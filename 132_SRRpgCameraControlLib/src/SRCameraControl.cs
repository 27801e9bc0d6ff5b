/*
 * Hosts one camera rig and a set of camera actions keyed by integer id, and ticks them on the late
 * update. Actions can only be added or removed once SetCameraRig has supplied a rig, and adding
 * hands that rig to the action. Removal is deferred: RemoveCameraAction only queues the action.
 * OnLateUpdate first processes the rig, then drops the queued actions from the dictionary, then
 * calls Process on each enabled action, so nothing changes the dictionary while it is being
 * enumerated.
 */
using Autofac;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using SRRpgCameraControlLib;
using System.Collections.Generic;
using UnityEngine;

namespace SRRpgCameraControlLib
{
    /// <summary>
    /// The "Default" key is the one SRCameraControlManager.Create resolves when it is called
    /// without a name.
    /// </summary>
    [Register(typeof(ISRCameraControl), "Default")]
    public class SRCameraControl : SREventComponent, ISRCameraControl, ISREventUpdateHandler, ISREventFixedUpdateHandler, ISREventLateUpdateHandler
    {
        /// <summary>
        /// 动作字典
        /// </summary>
        Dictionary<int, ISRCameraAction> _cameraActions = new Dictionary<int, ISRCameraAction>();
        /// <summary>
        /// 待移除的动作队列
        /// </summary>
        List<ISRCameraAction> _actions = new List<ISRCameraAction>();
        /// <summary>
        /// 操作的相机
        /// </summary>
        ISRCameraRig _isrCameraRig;

        bool _enable;
        /// <summary>
        /// 是否开启
        /// </summary>
        public bool enable
        {
            get => _enable;
            // SRCameraControlManager.ActiveCameraControl sets this to true on one control and to
            // false on all the others.
            set
            {
                _enable = value;
                if (_enable)
                {
                    StartUpdate(0);
                }
                else
                {
                    StopUpdate();
                }
            }
        }

        public ISRCameraRig cameraRig => _isrCameraRig;

        public SRCameraBehaviourState cameraBehaviourState
        {
            // Reports ANIMATIONPLAYING if any registered action, enabled or not, is in that state;
            // with no actions it reports IDLE.
            get
            {
                foreach (var camAction in _cameraActions.Values)
                {
                    if (camAction.behaviourState == SRCameraBehaviourState.ANIMATIONPLAYING)
                    {
                        return SRCameraBehaviourState.ANIMATIONPLAYING;
                    }
                }
                return SRCameraBehaviourState.IDLE;
            }

        }
        public override void Init()
        {
            base.Init();
        }

        public void SetCameraRig(ISRCameraRig isrCamera)
        {
            _isrCameraRig = isrCamera;
        }

        /// <summary>
        /// index ends as null when no rig is set or actionName is not registered for T. It becomes
        /// the resolved action's hash code when the action is added, and stays 0 when an action
        /// with that hash code is already present. In that last case the action is returned without
        /// being given the rig.
        /// </summary>
        public T AddCameraAction<T>(string actionName, out int? index) where T : class, ISRCameraAction
        {
            //策略，使用autofac进行管理。
            index = 0;
            T action = default(T);

            if (_isrCameraRig == null)
            {
                index = null;
                return action;
            }

            if (DependencyInjection.Container.IsRegisteredWithKey<T>(actionName))
            {
                action = DependencyInjection.Container.ResolveKeyed<T>(actionName);
                if (!_cameraActions.ContainsKey(action.GetHashCode()))
                {
                    index = action.GetHashCode();
                    action.SetCamera(_isrCameraRig);
                    //写入驱动
                    _cameraActions.Add(index.Value, action);
                }
            }
            else
            {
                index = null;
            }

            return action;
        }

        /// <summary>
        /// An instance that is already registered returns its existing id. Otherwise it is stored
        /// under actionID, and Dictionary.Add throws if a different action already holds that id.
        /// </summary>
        public int? AddCameraAction(ISRCameraAction action)
        {
            if (_isrCameraRig == null || action == null)
                return null;

            foreach (var camAct in _cameraActions.Values)
            {
                if (camAct == action)
                {
                    return action.actionID;
                }
            }

            var outputID = action.actionID;
            action.SetCamera(_isrCameraRig);
            _cameraActions.Add(outputID.Value, action);

            return outputID;
        }

        /// <summary>
        /// Only queues the action; its dictionary entry is removed by GetHashCode during the next
        /// OnLateUpdate, after the rig is processed.
        /// </summary>
        public bool RemoveCameraAction(int actionID)
        {
            if (_isrCameraRig == null)
            {
                return false;
            }

            ISRCameraAction action = null;
            if (_cameraActions.TryGetValue(actionID, out action))
            {
                _actions.Add(action);
                return true;
            }

            return false;
        }

        public bool RemoveCameraAction(ISRCameraAction action)
        {
            if (_isrCameraRig == null)
            {
                return false;
            }

            foreach (var camAct in _cameraActions.Values)
            {
                if (camAct == action)
                {
                    _actions.Add(action);
                    return true;
                }
            }

            return false;
        }

        public T GetCameraAction<T>(int actionID) where T : class, ISRCameraAction
        {
            ISRCameraAction action = null;
            if (_cameraActions.TryGetValue(actionID, out action))
            {
                return action as T;
            }

            return null;
        }

        public void OnUpdate()
        {

        }

        public void OnFixedUpdate()
        {

        }

        public void OnLateUpdate()
        {
            if (_isrCameraRig != null) 
            {
                _isrCameraRig.Process();
            }

            // Queued removals are applied before the action loop, so an action queued in one frame
            // is not processed in the next. Queuing the same action twice does no harm, because
            // Dictionary.Remove just returns false for a missing key.
            if (_actions.Count > 0)
            {
                foreach (var action in _actions)
                {
                    _cameraActions.Remove(action.GetHashCode());
                }
                _actions.Clear();
            }

            foreach (var camAction in _cameraActions.Values)
            {
                if (camAction.enable)
                {
                    camAction.Process();
                }
            }
        }

        public override void Destroy()
        {
            for (int i = 0, length = _cameraActions.Count; i < length; i++)
            {
                _cameraActions[i] = null;
            }
            _cameraActions.Clear();
            base.Destroy();
            GameObject.Destroy(eventobject.gameobject);
        }
    }
}
