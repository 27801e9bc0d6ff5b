/*
 * Game pad for one Oculus hand, chosen by ID: 1 uses the camera's left hand anchor and model, and
 * 2 uses the right. Raycasters are kept one per SRRaycastMode. CheckRaycastExist creates or reuses
 * Normal and Laser raycasters and makes sure Laser has the Multiple method. ChangePadModel hides
 * the current model, defaulting it to the camera's hand model, and parents the new one at the
 * anchor's origin. The cursor is loaded once through an asset loader resolved lazily by the
 * manager's key.
 */
using Autofac;
using SRInputDeviceLib;
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace MinoLixOculus // the poller and the camera these files name are this namespace's
{
/// <summary>
/// Same key as the input class, so InitDefault's keyed resolve of IMinoLixGamePad yields this
/// type.
/// </summary>
[RegisterAttribute(typeof(IMinoLixGamePad), "MinoLixOculusInput")]
public class MinoLixOculusPad : IMinoLixGamePad, IMinoLixPart
{
    GameObject _handGameobject = null;
    GameObject _curModel = null;
    GameObject _prevModel = null;
    bool isHandmodelLoading;
    bool isRayObjectLoading;

    ISRInputAssetLoader inputAssetLoader;

    Dictionary<SRRaycastMode, ISRRaycaster> dicraycast = new Dictionary<SRRaycastMode, ISRRaycaster>();

    /// <summary>
    /// Resolved on first use with the key the manager reports at that moment, then cached.
    /// </summary>
    private ISRInputAssetLoader InputAssetLoader
    {
        get
        {
            if (inputAssetLoader == null)
            {
                inputAssetLoader =
                    DependencyInjection.Container.ResolveKeyed<ISRInputAssetLoader>(SRVLInputManager
                        .GetcurrentAssetLoaderKey());
            }

            return inputAssetLoader;
        }
    }

    public int ID { get; set; }

    /// <summary>
    /// Each get for ID 1 or 2 overwrites _handGameobject with the anchor, so a value from the
    /// setter lasts only until the next read; any other ID returns null.
    /// </summary>
    public GameObject gameobject 
    { 
        get
        {
            if (ID == 1)
            {
                return _handGameobject = MinoLixOculusCamera.LeftHandAnchor;
            }
            if (ID == 2)
            {
                return _handGameobject = MinoLixOculusCamera.RightHandAnchor;
            }
            return null;
        } 
        set
        {
            _handGameobject = value;
        }
    }

    public ISRRaycaster Raycaster(SRRaycastMode raycastType = SRRaycastMode.Normal)
    {
        // Returns null when no raycaster exists for the mode.
        if (dicraycast.ContainsKey(raycastType))
        {
            return dicraycast[raycastType];
        }
        return null;
    }

    public ISRRaycaster AddRaycaster(SRRaycastMode raycastType)
    {
        if (!dicraycast.ContainsKey(raycastType))
        {
            // The callback removes the dictionary entry, so a later AddRaycaster for this mode can
            // create a fresh raycaster.
            var resultRaycaster = SRRaycasterFactory.createRay(raycastType, gameobject, () =>
            {
                dicraycast.Remove(raycastType);
            });
            dicraycast.Add(raycastType, resultRaycaster);
            return resultRaycaster;
        }
        // Returns null when the mode already exists, which is why AddGamePadRaycast checks
        // Raycaster first.
        return null;
    }

    public bool anyKeyDown
    {
        get
        {
            return MinoLixOculus.anyKey;
        }
    }

    GameObject _cursor;
    public void GetCursor(Action<GameObject> callBack)
    {
        if(_cursor == null)
        {
            // A null load passes null to the callback and leaves the cache empty, so the next call
            // loads again.
            InputAssetLoader.LoadCursorResource((cursor) =>
            {
                if (cursor != null)
                {
                    _cursor = cursor;
                    // With worldPositionStays false, the cursor keeps its local offset relative to
                    // the hand anchor.
                    _cursor.transform.SetParent(gameobject.transform, false);
                }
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
    bool _loadingFirstGamePadModel;
    public int GetControlIndex(Transform target)
    {
        return 0;
    }

    public void Process()
    {
        // The flag is set on the first call whatever happens next, so later calls do nothing.
        if (!_loadingFirstGamePadModel)
        {
            _loadingFirstGamePadModel = true;
            if (_curModel == null)
            {
                if (ID == 1)
                {
                    _curModel = MinoLixOculusCamera.LHand;
                }
                else if (ID == 2)
                {
                    _curModel = MinoLixOculusCamera.RHand;
                }
            }
        }
    }

    public bool Is3DDevice()
    {
        return true;
    }

    public bool Shock(float time, int strength)
    {
        return false ;
    }


    public GameObject GetGameObject(string path)
    {
        // Reads the field, which holds the anchor only after the gameobject getter has run or the
        // setter was used.
        if (_handGameobject != null)
        {
            return _handGameobject.transform.Find(path)?.gameObject;
        }
        return null;
    }

    public Vector3? GetGamePadPosition()
    {
        return Vector3.zero;
    }

    public Ray? GetGamePadRay()
    {
        if(gameobject != null)
        {
            return new Ray(gameobject.transform.position, gameobject.transform.forward);
        }
        return null;
    }

    public void ChangePadModel(GameObject abObject, System.Action<GameObject> callback)
    {
        // Passing the current model returns early and the callback is not invoked.
        if (abObject == _curModel)
        {
            return;
        }
        if (abObject != null)
        {
            if (_curModel == null)
            {
                // Example: on the first change for ID 1, _curModel is null and becomes LHand, so
                // LHand is hidden and handed to the callback.
                if (ID == 1)
                {
                    _curModel = MinoLixOculusCamera.LHand;
                }
                else if (ID == 2)
                {
                    _curModel = MinoLixOculusCamera.RHand;
                }
            }
          
            _prevModel = _curModel;
            if (_prevModel != null)
            {
                _prevModel.SetActive(false);
            }

            _curModel = abObject;
            // The model is parented with its local values kept, then reset to the anchor's origin
            // with no rotation.
            _curModel.transform.SetParent(this.gameobject.transform, false);
            _curModel.transform.localPosition = Vector3.zero;
            _curModel.transform.localRotation = Quaternion.identity;
            if (!_curModel.activeSelf)
            {
                _curModel.SetActive(true);
            }

            callback(_prevModel);
        }
        else
        {
            // A null object only logs this warning and the callback is not invoked.
            Debug.LogWarning("AB GameObject Can be Empty");
        }
    }

    public void SetModelLocalRotation(Vector3 rotation)
    {
        if (_curModel != null)
        {
            _curModel.transform.localEulerAngles = rotation;
        }
    }

    public void SetModelLocalScate(Vector3 scale)
    {
        if (_curModel != null)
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

    public void Destroy()
    {
    }

    public void CheckRaycastExist()
    {
        // Existing raycasters are reused, but Init runs again on every call.
        AddGamePadRaycast(this, SRRaycastMode.Normal);
        var laser = AddGamePadRaycast(this, SRRaycastMode.Laser);
        if (laser != null && !laser.raycastMethodContainer.Contains(SRRaycastMethodMode.Multiple))
        {
            // The check keeps Multiple from being added twice on repeated calls.
            laser.raycastMethodContainer.Add(SRRaycastMethodMode.Multiple);
        }
    }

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
}
