/*
 * Game pad for one ThreeGlasses wand, chosen by ID: 1 maps to the left wand and 2 to the right,
 * and the gameobject getter returns that wand object for those IDs. It keeps one raycaster per
 * raycast mode, loads a cursor prefab on demand, and swaps the visible controller model under the
 * wand object, starting from its WandModel child. Shock always reports false and
 * GetGamePadPosition returns the zero vector.
 */
using Autofac;
using SRInputDeviceLib;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[Register(typeof(IMinoLixGamePad), "SRThreeGlassesInput")]
internal class SRThreeGlassesPad : IMinoLixGamePad
{
    public int ID { get ; set ; }

    GameObject _handGameobject;
    /// <summary>
    /// For IDs 1 and 2 the getter overwrites _handGameobject with the wand object, so a value given
    /// to the setter lasts only until the next read; any other ID returns null whatever was set.
    /// </summary>
    public GameObject gameobject {
        get
        {
            if (ID == 1)
            {
                return _handGameobject = SRThreeGlassesCamera.LeftWand_3Wand;
            }
            else if(ID == 2)
            {
                return _handGameobject = SRThreeGlassesCamera.RightWand_3Wand;
            }
            return null;
        }
        set
        {
            _handGameobject = value;
        }
    }

    private Dictionary<SRRaycastMode, ISRRaycaster> dicraycast = new Dictionary<SRRaycastMode, ISRRaycaster>();

    /// <summary>
    /// Returns null when no raycaster of that mode has been added.
    /// </summary>
    public ISRRaycaster Raycaster(SRRaycastMode raycastType = SRRaycastMode.SRRaycastMode_UI)
    {
        if (dicraycast.ContainsKey(raycastType))
            return dicraycast[raycastType];
        else
            return null;
    }

    /// <summary>
    /// Returns null if the mode already has a raycaster. The factory gets a callback that removes
    /// the entry, so a later call for that mode creates a new one.
    /// </summary>
    public ISRRaycaster AddRaycaster(SRRaycastMode raycastType)
    {
        if(!dicraycast.ContainsKey(raycastType))
        {
            var ray = SRRaycasterFactory.createRay(raycastType,gameobject, () => { dicraycast.Remove(raycastType); });
            dicraycast.Add(raycastType,ray);
            return ray;
        }
        return null;
    }

    public bool anyKeyDown
    {
        get
        {
            return SRTGInput.anyKeyDown;
        }
    }
    GameObject _curModel;
    GameObject _prevModel;

    bool isHandmodelLoading = false;   //handmodel 是否正在加载中  
    bool isRayObjectLoading = false;

    GameObject _cursor;
    /// <summary>
    /// The prefab loads asynchronously and the callback runs when it arrives. Until then _cursor is
    /// null, so another call in that window starts another load. The instance is parented to the
    /// wand object.
    /// </summary>
    public void GetCursor(Action<GameObject> callBack)
    {
        if (_cursor == null)
        {
            SRAssetBoundleLoader.Instance.DownLoadAssetAsync<GameObject>(Path.Combine(SRVLInputManager.ResdicPath,"SRInputDeviceLib/CommonPart/GuangBiao.assetbundle"), "GuangBiao.assetbundle",
            (cprefab) =>
            {
                _cursor = GameObject.Instantiate(cprefab);
                _cursor.transform.parent = gameobject.transform;
                callBack(_cursor);
            });
        }
        else
        {
            callBack(_cursor);
        }
    }

    public void PlayAnimation(string strAni)
    {
    }

    public void SetModelShow(bool bShow)
    {
        if (gameobject != null)
        {
            gameobject.SetActive(bShow);
        }
    }

    public int GetControlIndex(Transform target)
    {
        return 0;
    }

    bool _loadingFirstGamePadModel = false;
    /// <summary>
    /// Runs its body only on the first call. It needs a child named WandModel, because
    /// Transform.Find returns null otherwise and .gameObject then throws.
    /// </summary>
    public void Process()
    {
        //for default dispaly
        if (!_loadingFirstGamePadModel)
        {
            _loadingFirstGamePadModel = true;

            //如果 当前控制器显示模型为空时，显示默认模型
            if (_curModel == null)
            {
                _curModel = gameobject.transform.Find("WandModel").gameObject;
            }
        }
    }

    public bool Is3DDevice()
    {
        return true;
    }

    public bool Shock(float time, int strength)
    {
        return false;
    }

    public GameObject GetGameObject(string path)
    {
        // Reads the stored field, not the getter, so it searches the last object set or returned
        // by the property; it returns null before either has happened.
        if (_handGameobject != null) {
            return _handGameobject.transform.Find(path)?.gameObject;
        }
        return null;
    }

    /// <summary>
    /// 获取手柄射线位置
    /// </summary>
    /// <returns></returns>
    public Vector3? GetGamePadPosition()
    {
        return Vector3.zero;
    }

    public Ray? GetGamePadRay()
    {
        if (gameobject != null)
        {
            // Points from the wand along its forward axis; returns null when the ID maps to no
            // wand.
            return new Ray(gameobject.transform.position, gameobject.transform.forward);
        }
        return null;
    }

    /// <summary>
    /// Passing the current model does nothing, and null only logs a warning. Otherwise the previous
    /// model (the WandModel child if none was set) is hidden, the new one is parented with local
    /// position and rotation reset, and callback, which must not be null, receives the previous
    /// model.
    /// </summary>
    public void ChangePadModel(GameObject abObject, Action<GameObject> callback)
    {
        if (abObject == _curModel)
            return;

        if (abObject != null)
        {
            if (_curModel == null)
            {
                _curModel = gameobject.transform.Find("WandModel").gameObject;
            }
            _prevModel = _curModel;
            if (_prevModel != null)
            {
                _prevModel.SetActive(false);
            }
            _curModel = abObject;
            // With worldPositionStays false the model keeps its local transform values, which are
            // then reset so it sits at the wand origin.
            _curModel.transform.SetParent(gameobject.transform, false);
            _curModel.transform.localPosition = Vector3.zero;
            _curModel.transform.localRotation = Quaternion.identity;
            if (!_curModel.activeSelf) { _curModel.SetActive(true); }

            callback.Invoke(_prevModel);
        }
        else
        {
            Debug.LogWarning("AB GameObject Can be Empty");
        }
    }

    public void SetModelLocalRotation(Vector3 rotation)
    {
        if (_curModel!=null)
        {
            _curModel.transform.localEulerAngles = rotation;
        }
    }

    public void SetModelLocalScate(Vector3 scale)
    {
        if (_curModel!=null)
        {
            _curModel.transform.localScale = scale;
        }
    }

    public void SetModelLocalPositon(Vector3 pos)
    {
        if (_curModel != null)
        {
            _curModel.transform.localPosition = pos;
        }
    }

    public void Destroy() { }

    /// <summary>
    /// Creates the UI and Game3D raycasters if missing and initializes both; the Game3D one also
    /// gets OnButtonUp added to its method list on each call.
    /// </summary>
    public void CheckRaycastExist()
    {
        AddGamePadRaycast(this, SRRaycastMode.SRRaycastMode_UI);
        var river = AddGamePadRaycast(this, SRRaycastMode.SRRaycastMode_Game3D);
        if(river!=null)
            river.raycastMethodContainer.Add(SRRaycastMethodMode.OnButtonUp);
    }
    /// <summary>
    /// Reuses the pad's raycaster for the mode or adds one, then calls Init on it either way.
    /// </summary>
    ISRRaycaster AddGamePadRaycast(IMinoLixGamePad pad, SRRaycastMode rayMode)
    {
        var ray = pad.Raycaster(rayMode);
        if (ray == null)
        {
            ray = pad.AddRaycaster(rayMode);
        }
        ray.Init();
        return ray;
    }
}
