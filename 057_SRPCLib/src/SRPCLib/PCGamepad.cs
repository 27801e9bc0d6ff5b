/*
 * Provides a PC gamepad with no model, line, position ray or vibration; only anyKeyDown reads real
 * input, through Unity's Input. Each instance attaches to one shared "PcPad" GameObject under the
 * main input rig's root and keeps its own table of raycasters, and the constructor creates the 3D
 * ray raycaster in it.
 */
namespace SRPCLib
{
    using UnityEngine;
    using SRInputDeviceLib;
    using System.Collections.Generic;
    using System;
    using Autofac;

    [Register(typeof(IMinoLixGamePad), "SRUnityInput")]
    class PCGamePad : IMinoLixGamePad
    {
        /// <summary>
        /// Shared by all instances: the first constructor creates it, later ones reuse it, and
        /// Destroy destroys it for all of them.
        /// </summary>
        public static GameObject PcPad;
        private Dictionary<SRRaycastMode, ISRRaycaster> dicraycast;
        /// <summary>
        /// SRVLInputManager.deviceMainInput and its Root must exist before the first instance is
        /// built, because the new PcPad is parented under that root.
        /// </summary>
        public PCGamePad()
        {
            dicraycast = new Dictionary<SRRaycastMode, ISRRaycaster>();

            ID = 0;
            if (gameobject == null)
            {
                if (PcPad == null)
                {
                    gameobject = PcPad = new GameObject("PcPad");
                    gameobject.transform.SetParent(SRVLInputManager.deviceMainInput.Root.transform);
                }
                else
                {
                    gameobject = PcPad;
                }
            }
            CheckRaycastExist();
        }
        /// <summary>
        /// AddRaycaster returns null when the mode is already present, so the setup below runs only
        /// when the ray is newly created.
        /// </summary>
        public void CheckRaycastExist()
        {
            var r3d = AddRaycaster(SRRaycastMode.MODE3D_RAY);
            if (r3d != null)
            {
                r3d.Init();
                r3d.raycastMethodContainer.Add(SRRaycastMethodMode.NONE_PHYSICS);
                r3d.raycastMethodContainer.Add(SRRaycastMethodMode._3D_NORMAL);
            }
        }

        public GameObject gameobject
        {
            get;

            set;
        }

        public ISRRaycaster Raycaster(SRRaycastMode raycastType)
        {
            if (dicraycast.ContainsKey(raycastType))
            {
                return dicraycast[raycastType];
            }
            return null;
        }
        /// <summary>
        /// Creates a raycaster on the pad object only for a mode not yet in the table and returns
        /// it; for an existing mode it returns null, not the existing raycaster.
        /// </summary>
        public ISRRaycaster AddRaycaster(SRRaycastMode raycastType)
        {
            if (!dicraycast.ContainsKey(raycastType))
            {
                // When the factory invokes this callback the mode is removed, so a later
                // AddRaycaster creates it again.
                ISRRaycaster ray = SRRaycasterFactory.createRay(raycastType, gameobject, () =>
                {
                    dicraycast.Remove(raycastType);
                });
                dicraycast.Add(raycastType, ray);

                return ray;
            }

            return null;
        }

        public int ID
        {
            get;

            set;
        }
        public bool ShowLine
        {
            get
            {
                return false;
            }

            set
            {

            }
        }
        #region 功能
        /// <summary>
        /// True only in the frame in which any key or mouse button is first pressed.
        /// </summary>
        public bool anyKeyDown
        {
            get
            {
                return Input.anyKeyDown;
            }
        }

        /// <summary>
        /// Always calls back with null, so callBack must not be null.
        /// </summary>
        public void GetCursor(Action<GameObject> callBack)
        {
            callBack(null);
        }

        public LineRenderer GetLine()
        {
            return null;
        }

        public bool Is3DDevice()
        {
            return false;
        }

        public int GetControlIndex(Transform target)
        {
            return -1;
        }

        public void PlayAnimation(string strAni)
        {
        }

        public void Process()
        {
        }

        public void SetModelShow(bool bShow)
        {
        }

        public bool Shock(float time, int strength)
        {
            return false;
        }
        #endregion

        #region 接口实现
        /// <summary>
        /// Returns the zero vector rather than null, while GetGamePadRay returns null.
        /// </summary>
        public Vector3? GetGamePadPosition()
        {
            return Vector3.zero;
        }

        public Ray? GetGamePadRay()
        {
            return null;
        }


        #endregion

        #region 编辑器支持接口
        public void ChangePadModel(GameObject abObject, Action<GameObject> callback)
        {
            Debug.Log("待实现");
        }

        public void SetModelLocalRotation(Vector3 rotation)
        {
            Debug.Log("待实现");
        }

        public void SetModelLocalScate(Vector3 scale)
        {
            Debug.Log("待实现");
        }

        public void SetModelLocalPositon(Vector3 pos)
        {
            Debug.Log("待实现");
        }

        public void Destroy()
        {
            if (PcPad != null)
            {
                GameObject.Destroy(PcPad);
            }
        }
        #endregion
    }
}
