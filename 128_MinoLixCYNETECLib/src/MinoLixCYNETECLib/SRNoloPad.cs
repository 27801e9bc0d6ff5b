/*
 * Drives one controller pad, with ID picking the hand: 1 is left and 2 is right. The same ID must
 * also equal the controller's CYNETECDeviceType value, because the pad's GameObject is found by
 * that number. Key state, controller objects and default models all come from the shared
 * SRZTVRDevice.Inst, so its InitDeviceData and InitKeyCodeList must have run before those lookups
 * return anything. Raycasters are kept one per mode in a dictionary. Model swaps reparent the new
 * model under the controller, and the cursor is loaded once through a loader resolved by key from
 * the Autofac container.
 */
using System.Collections.Generic;
using Autofac;
using UnityEngine;
using SRInputDeviceLib;
using System;

namespace MinoLixCYNETECLib
{
    /// <summary>
    ///     CYNETEC Pad管理类
    /// </summary>
    [Register(typeof(SRInputDeviceLib.IMinoLixGamePad), "MinoLixCYNETECInput")]
    class SRNoloPad : SRInputDeviceLib.IMinoLixGamePad,IMinoLixPart
    {
        
        /// <summary>
        /// One raycaster per mode. Entries are removed by the callback handed to the factory, so a
        /// mode can be added again after its raycaster ends.
        /// </summary>
        private Dictionary<SRInputDeviceLib.SRRaycastMode, SRInputDeviceLib.ISRRaycaster>
            _dicraycast = new Dictionary<SRInputDeviceLib.SRRaycastMode, SRInputDeviceLib.ISRRaycaster>();
        
        /// <summary>
        ///     模型管理
        /// </summary>
        private GameObject _curModel;

        private GameObject _prevModel;

        private SRInputDeviceLib.ISRInputAssetLoader _inputAssetLoader;

        private GameObject _cursor;

        /// <summary>
        ///     资源加载器
        /// </summary>
        SRInputDeviceLib.ISRInputAssetLoader InputAssetLoader
        {
            get
            {
                // 采用ZTVR设备专用的资源加载器
                if (_inputAssetLoader == null)
                {
                    string assetLoaderName = "SRDefaultCYNETECAssetLoader";
                    // Resolved on first use and then cached. The key must match a keyed
                    // ISRInputAssetLoader registration, or Autofac throws.
                    _inputAssetLoader = Autofac.DependencyInjection.Container.ResolveKeyed<SRInputDeviceLib.ISRInputAssetLoader>(assetLoaderName);
                }

                return _inputAssetLoader;
            }
        }

        private GameObject curModel
        {
            get
            {
                // The default model is read from the device only while the field is null, so this
                // keeps retrying until InitDeviceData has filled leftCtrlModel or rightCtrlModel.
                if (_curModel == null)
                {
                    if (ID == 1)
                    {
                        _curModel = SRZTVRDevice.Inst.leftCtrlModel;
                    }
                    else
                    {
                        // Any ID other than 1 takes the right-hand model, whereas anyKeyDown
                        // treats only 2 as right.
                        _curModel = SRZTVRDevice.Inst.rightCtrlModel;
                    }
                }

                return _curModel;
            }
            set{ _curModel = value;}
        }

        /// <summary>
        ///     检查是否有按键是否按下（只在按下的一刻成立）
        /// </summary>
        /// <returns></returns>
        public bool anyKeyDown
        {
            get
            {
                List<SRInputDeviceLib.VLKeyCode> keyCodes = null;
                // The key lists stay empty until SRZTVRDevice.InitKeyCodeList has run, so this is
                // false before then; an ID other than 1 or 2 gives false.
                if (ID == 1)
                {
                    keyCodes = SRZTVRDevice.Inst.GetLeftVLKeyCode();
                }
                else if (ID == 2)
                {
                    keyCodes = SRZTVRDevice.Inst.GetRightVLKeyCode();
                }
                else
                {
                    return false;
                }

                return GetKeyDown(keyCodes);
            }
        }

        /// <summary>
        ///     检查是否有按键是否按下（只在按下的一刻成立）
        /// </summary>
        /// <returns></returns>
        private bool GetKeyDown(List<SRInputDeviceLib.VLKeyCode> keyCodes)
        {
            // Stops at the first key reported down; an empty list gives false.
            for (int i = 0; i < keyCodes.Count; i++)
            {
                SRInputDeviceLib.VLKeyCode keyCode = keyCodes[i];
                if (SRZTVRDevice.Inst.GetKeyDown(keyCode))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        ///     设备ID
        /// </summary>
        public int ID { get; set; }

        public GameObject gameobject
        {
            get
            {
                // Looked up on every access by comparing ID with each tracked device's type value,
                // so it is null until the rig exists; the setter ignores assignments.
                return SRZTVRDevice.Inst.GetControllerGameObject(ID);
            }
            set
            {
            }
        }
        /// <summary>
        ///     是否是 属于3D反向增长的设备
        /// </summary>
        /// <returns></returns>
        public bool Is3DDevice()
        {
            return true;
        }

        public void Process()
        {
        }

        public void Destroy()
        {
        }

        /// <summary>
        ///     获取Control的Index
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public int GetControlIndex(Transform target)
        {
            // Returns the tracked device type as an int, the same numbering that ID uses, or -1
            // when the transform has no NoloVR_TrackedDevice.
            if (target.GetComponent<NoloVR_TrackedDevice>() != null)
            {
                return (int)target.GetComponent<NoloVR_TrackedDevice>().deviceType;
            }
            return -1;
        }

        /// <summary>
        ///     获取手柄位置
        /// </summary>
        /// <returns></returns>
        public Vector3? GetGamePadPosition()
        {
            return this.gameobject.transform.position;
        }

        /// <summary>
        ///     获取手柄射线
        /// </summary>
        public Ray? GetGamePadRay()
        {
            // With no controller object found there is no ray, so null is returned rather than a
            // default ray.
            if (gameobject != null)
            {
                return new Ray(this.gameobject.transform.position,
                    this.gameobject.transform.forward);
            }

            return null;
        }

        /// <summary>
        ///     设置手柄是否显示
        /// </summary>
        /// <param name="bShow"></param>
        public void SetModelShow(bool bShow)
        {
            // Toggles the whole controller object, which also hides any model or cursor parented
            // under it.
            if (gameobject == null)
            {
                return;
            }
            gameobject.SetActive(bShow);
        }

        /// <summary>
        ///     返回当前的手柄射线
        /// </summary>
        /// <returns></returns>
        public SRInputDeviceLib.ISRRaycaster Raycaster(SRInputDeviceLib.SRRaycastMode raycastType = SRInputDeviceLib.SRRaycastMode.SRNormal)
        {
            // Only fetches: a mode that was never added gives null, and nothing is created here.
            if (_dicraycast.ContainsKey(raycastType))
            {
                return _dicraycast[raycastType];
            }

            return null;
        }

        /// <summary>
        ///     初始化raycast 初始化之后就可以实现射线连线
        /// </summary>
        /// <returns></returns>
        public SRInputDeviceLib.ISRRaycaster AddRaycaster(SRInputDeviceLib.SRRaycastMode raycastType)
        {
            // Returns null when the mode already exists, so callers that need the existing
            // raycaster use Raycaster first, as AddGamePadRaycast does.
            if (!_dicraycast.ContainsKey(raycastType))
            {
                // The raycaster is attached to the current controller object. Its end callback
                // drops the dictionary entry, so this method can create the mode again later.
                SRInputDeviceLib.ISRRaycaster raycast = SRInputDeviceLib.SRRaycasterFactory.createRay(raycastType, gameobject, () =>
                {
                    _dicraycast.Remove(raycastType);
                });
                raycast.Init();
                _dicraycast.Add(raycastType, raycast);
                return raycast;
            }

            return null;
        }

        /// <summary>
        ///     自动检查gamepad的射线是否初始化（没有初始化的情况下，进行初始化）
        /// </summary>
        public void CheckRaycastExist()
        {
            // Ensures both the normal and the parabola raycasters exist; the Contains check keeps
            // SRParabola from being added twice when this runs repeatedly.
            AddGamePadRaycast(this, SRRaycastMode.SRNormal);
            SRInputDeviceLib.ISRRaycaster golaycast = AddGamePadRaycast(this, SRInputDeviceLib.SRRaycastMode.SRParabolaRaycaster);
            if (golaycast != null && !golaycast.raycastMethodContainer.Contains(SRInputDeviceLib.SRRaycastMethodMode.SRParabola))
            {
                golaycast.raycastMethodContainer.Add(SRInputDeviceLib.SRRaycastMethodMode.SRParabola);
            }
        }

        SRInputDeviceLib.ISRRaycaster AddGamePadRaycast(SRInputDeviceLib.IMinoLixGamePad pad, SRInputDeviceLib.SRRaycastMode rayMode)
        {
            // Goes through the interface, so it works for any pad, and creates a raycaster only
            // when the lookup finds none.
            SRInputDeviceLib.ISRRaycaster raycasterGoLa = pad.Raycaster(rayMode);
            if (raycasterGoLa == null)
            {
                raycasterGoLa = pad.AddRaycaster(rayMode);
                raycasterGoLa.Init();
            }

            return raycasterGoLa;
        }

        /// <summary>
        ///     更换手柄模型
        /// </summary>
        /// <param name="abObject"></param>
        /// <param name="callBack"></param>
        public void ChangePadModel(GameObject abObject, Action<GameObject> callBack = null)
        {
            // Reading curModel may first load the hand's default model, so passing that default
            // model in again does nothing.
            if (abObject == curModel)
            {
                return;
            }

            if (abObject != null)
            {
                // The outgoing model is reset and hidden rather than destroyed, and a reference to
                // it is kept in _prevModel.
                _prevModel = curModel;
                SRHelper.Reset(curModel);
                if (_prevModel != null)
                {
                    _prevModel.SetActive(false);
                }

                curModel = abObject;

                // Passing false keeps the model's local transform, which the next two lines then
                // zero so the model sits at the controller origin; its scale is left as it was.
                curModel.transform.SetParent(gameobject.transform, false);
                curModel.transform.localPosition = Vector3.zero;
                curModel.transform.localRotation = Quaternion.identity;
                
                if (!curModel.activeSelf)
                {
                    curModel.SetActive(true);
                }
                // The callback runs only after the model is attached and active; it is not called
                // for a null model or an unchanged one.
                if (callBack != null)
                {
                    callBack(curModel);
                }
            }
            else
            {
                Debug.LogWarning("AB GameObject Can be Empty");
            }
        }

        /// <summary>
        ///     设置手柄模型的旋转
        /// </summary>
        /// <param name="rotation"></param>
        public void SetModelLocalRotation(Vector3 rotation)
        {
            // Uses the field, not the property, so nothing happens until a model has been loaded
            // through curModel or assigned by ChangePadModel.
            if (_curModel != null)
            {
                _curModel.transform.localEulerAngles = rotation;
            }
        }

        /// <summary>
        ///     设置手柄模型的缩放
        /// </summary>
        /// <param name="scale"></param>
        public void SetModelLocalScate(Vector3 scale)
        {
            // Same field check as the rotation setter: with no model yet, the scale is ignored.
            if (_curModel != null)
            {
                _curModel.transform.localScale = scale;
            }
        }

        /// <summary>
        ///     设置手柄模型的位置
        /// </summary>
        /// <param name="pos"></param>
        public void SetModelLocalPositon(Vector3 pos)
        {
            if (_curModel != null)
            {
                _curModel.transform.localPosition = pos;
            }
        }

        /// <summary>
        ///     震动
        /// </summary>
        /// <param name="time">持续时间.暂时不支持</param> 
        /// <param name="strength">震动强度 0-100</param>
        /// <returns></returns>
        public bool Shock(float time, int strength)
        {
            // Vibration is not driven; the call reports false.
            return false;
        }

        /// <summary>
        ///     播放动作
        /// </summary>
        /// <param name="strAni"></param>
        public void PlayAnimation(string strAni)
        {
        }

        public void GetCursor(Action<GameObject> action)
        {
            // The first call loads the cursor. A failed load passes null to the action and leaves
            // the field empty, so a later call tries again.
            if (_cursor == null)
            {
                InputAssetLoader.LoadCursorResource(cursor =>
                {
                    if (cursor != null)
                    {
                        _cursor = cursor;
                        // Parented with its local transform kept, so the cursor follows the
                        // controller object.
                        _cursor.transform.SetParent(gameobject.transform, false);
                    }
                    
                    action?.Invoke(_cursor);
                });
            }
            else
            {
                // Later calls hand back the cached cursor at once.
                action?.Invoke(_cursor);
            }
        }
    }
}
