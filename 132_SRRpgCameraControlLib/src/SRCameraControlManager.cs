/*
 * Keeps the list of camera controls and a persistent root GameObject that parents their host
 * objects. Init must run before Create or the activation calls, since it builds both the list and
 * the DontDestroyOnLoad root. Create resolves a control by key, builds a host GameObject and binds
 * an event object to it. ActiveCameraControl then enables exactly one listed control, and
 * curCameraControl reports the first enabled one. SRCameraModuleFacade exposes the rig factory,
 * this manager and the character controller factory as statics resolved from the container,
 * re-resolving any that are null.
 */
using Autofac;
using System.Collections.Generic;
using UnityEngine;

namespace SRRpgCameraControlLib
{
    [Register(Singleton = true)]
    class SRCameraControlManager : ISRCameraControlManager
    {
        const string SRCAMERAGOROOTNAME = "[SRCameraControlModuleRoot]";
        const string SRCAMERAGONAME = "SRCameraControlModule";

        List<ISRCameraControl> _cameraCtrls;

        public ISRCameraControl curCameraControl
        {
            // Returns the first enabled control in list order; returns null before Init, after
            // Destroy, or when no control is enabled.
            get
            {
                if (_cameraCtrls == null)
                {
                    return null;
                }

                foreach (var control in _cameraCtrls)
                {
                    if (control.enable)
                    {
                        return control;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// 捆绑相机控制脚本
        /// </summary>
        GameObject _cameraObjectRoot;

        /// <summary>
        /// Repeated calls keep the existing root and list.
        /// </summary>
        public void Init()
        {
            if (_cameraObjectRoot == null)
            {
                _cameraObjectRoot = new GameObject(SRCAMERAGOROOTNAME);
                GameObject.DontDestroyOnLoad(_cameraObjectRoot);
            }

            if (_cameraCtrls == null)
            {
                _cameraCtrls = new List<ISRCameraControl>();
            }
        }

        /// <summary>
        /// A null result means the key is not registered, yet a host GameObject is still created.
        /// The control is attached to the event object, added to the list and parented under the
        /// root only when the bind result is neither 0 nor 20000000. Otherwise it is returned
        /// without being listed, so ActiveCameraControl will reject it.
        /// </summary>
        public ISRCameraControl Create(string cameraCtrlName = "Default")
        {
            ISRCameraControl camCtrl = null;
            if (DependencyInjection.Container.IsRegisteredWithKey<ISRCameraControl>(cameraCtrlName))
            {
                camCtrl = DependencyInjection.Container.ResolveKeyed<ISRCameraControl>(cameraCtrlName);
            }

            var go = new GameObject(SRCAMERAGONAME);
            var suggestEventObj = SRInputEventSystemLib.SREventFacade.eventObjManager.CreateEventObj();
            var errorCode = SRInputEventSystemLib.SREventFacade.eventObjManager.BindEventObject(go, out suggestEventObj);
            switch (errorCode)
            {
                case 0:
                    break;
                case 20000000:
                    {
                        break;
                    }
                default:
                    {
                        if (camCtrl != null)
                        {
                            // A control that is not an ISREventComponent cannot be attached, so
                            // its host object is destroyed and the control is not listed.
                            var component = camCtrl as SRInputEventSystemLib.ISREventComponent;
                            if (component != null)
                            {
                                suggestEventObj.AddEventComponent(component);
                                _cameraCtrls.Add(camCtrl);

                                if (_cameraObjectRoot == null)
                                {
                                    Debug.LogError("The root of camera for bind camera control component is null.");
                                }
                                else
                                {
                                    go.transform.SetParent(_cameraObjectRoot.transform);
                                }
                            }
                            else
                            {
                                GameObject.Destroy(go);
                            }
                        }
                        break;
                    }
            }

            return camCtrl;
        }

        public bool ActiveCameraControl(ISRCameraControl cameraControl)
        {
            // Membership is checked first so that an unknown control leaves every enable state
            // unchanged and returns false. For a list [A, B, C], activating B sets A and C to
            // false and B to true.
            var isContain = false;
            foreach (var control in _cameraCtrls)
            {
                if (cameraControl == control)
                {
                    isContain = true;
                    break;
                }
            }

            if (isContain)
            {
                foreach (var control in _cameraCtrls)
                {
                    if (cameraControl == control)
                    {
                        control.enable = true;
                    }
                    else
                    {
                        control.enable = false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only disables the control; no other control is enabled in its place, so curCameraControl
        /// can become null.
        /// </summary>
        public bool DisActiveCameraControl(ISRCameraControl cameraControl)
        {
            foreach (var control in _cameraCtrls)
            {
                if (cameraControl == control)
                {
                    cameraControl.enable = false;
                    return true;
                }
            }

            return false;
        }

        public bool Remove(ISRCameraControl cameraControl)
        {
            // Matches are collected first because removing from _cameraCtrls inside its own
            // foreach would throw. Each collected entry removes one occurrence, so a control
            // listed twice is removed twice. Neither the control nor its host object is destroyed.
            List<ISRCameraControl> ctrls = new List<ISRCameraControl>();

            foreach (var control in _cameraCtrls)
            {
                if (cameraControl == control)
                {
                    ctrls.Add(cameraControl);
                }
            }

            //如果没有直接退出
            if (ctrls.Count == 0)
            {
                return false;
            }

            //挨个移除
            foreach (var control in ctrls)
            {
                _cameraCtrls.Remove(control);
            }

            ctrls = null;
            return true;
        }

        public void Clear()
        {
            // Drops the references only; the controls and their host objects stay alive.
            _cameraCtrls.Clear();
        }

        public void Destroy()
        {
            // Calls Destroy on every control and then nulls the list, so Init must run again
            // before any other call that iterates the list.
            foreach (var control in _cameraCtrls)
            {
                control?.Destroy();
            }

            _cameraCtrls.Clear();
            _cameraCtrls = null;

            if (_cameraObjectRoot != null)
            {
                GameObject.Destroy(_cameraObjectRoot);
            }
        }
    }

    /// <summary>
    /// 相机Facade
    /// </summary>
    public static class SRCameraModuleFacade
    {
        /// <summary>
        /// Each getter re-resolves from the container whenever its cached field is null.
        /// </summary>
        static ISRCameraRigFactory s_cameraRigFactory = DependencyInjection.Container.Resolve<ISRCameraRigFactory>();
        public static ISRCameraRigFactory cameraRigFactory
        {
            get
            {
                if (s_cameraRigFactory == null)
                {
                    s_cameraRigFactory = DependencyInjection.Container.Resolve<ISRCameraRigFactory>();
                }

                return s_cameraRigFactory;
            }
        }

        static ISRCameraControlManager s_cameraControlManager = DependencyInjection.Container.Resolve<ISRCameraControlManager>();
        public static ISRCameraControlManager cameraControlManager
        {
            get
            {
                if (s_cameraControlManager == null)
                {
                    s_cameraControlManager = DependencyInjection.Container.Resolve<ISRCameraControlManager>();
                }
                return s_cameraControlManager;
            }
        }

        static ISRCharacterControllerFactory s_characterControllerFactory = DependencyInjection.Container.Resolve<ISRCharacterControllerFactory>();
        public static ISRCharacterControllerFactory characterControllerFactory
        {
            get
            {
                if (s_characterControllerFactory == null)
                {
                    s_characterControllerFactory = DependencyInjection.Container.Resolve<ISRCharacterControllerFactory>();
                }
                return s_characterControllerFactory;
            }
        }

        public static void Init()
        {
            // Uses the field rather than the property, so nothing happens if the manager did not
            // resolve when the class was initialized.
            s_cameraControlManager?.Init();
        }
    }
}
