using System;
using System.Collections.Generic;
using Autofac;
using UnityEngine;

namespace SRInputDeviceLib
{
    /// <summary>
    /// A hand controller as a gamepad, for the plug-ins whose pad the tree does not hold (Vive, Pico): the pad sits on
    /// the device's controller object (FindPadObject, unless one is set), carries a pointer raycaster once that object
    /// exists, and shows the cursor the device's asset loader gives. No model and no haptics.
    /// </summary>
    public abstract class SRDeviceGamePad : IMinoLixGamePad, IMinoLixPart
    {
        private readonly Dictionary<SRRaycastMode, ISRRaycaster> dicraycast = new Dictionary<SRRaycastMode, ISRRaycaster>();
        private GameObject m_gameobject, m_cursor, m_model;

        public int ID { get; set; }

        /// <summary>The controller object of this pad's hand, or null while there is none.</summary>
        protected abstract GameObject FindPadObject();

        public abstract bool anyKeyDown { get; }

        public GameObject gameobject
        {
            get { return m_gameobject != null ? m_gameobject : FindPadObject(); }
            set { m_gameobject = value; }
        }

        public ISRRaycaster Raycaster(SRRaycastMode raycastType = SRRaycastMode.Raycaster3D)
        {
            ISRRaycaster raycaster;
            return dicraycast.TryGetValue(raycastType, out raycaster) ? raycaster : null;
        }

        /// <summary>Null when the mode is there already or the pad has no object yet.</summary>
        public ISRRaycaster AddRaycaster(SRRaycastMode raycastType)
        {
            GameObject go = gameobject;
            if (go == null || dicraycast.ContainsKey(raycastType))
                return null;
            ISRRaycaster raycaster = SRRaycasterFactory.createRay(raycastType, go, () => dicraycast.Remove(raycastType));
            dicraycast.Add(raycastType, raycaster);
            return raycaster;
        }

        /// <summary>Puts the pointer (canvases, then 3D objects) on the controller once it is there.</summary>
        public void CheckRaycastExist()
        {
            ISRRaycaster pointer = AddRaycaster(SRRaycastMode.Raycaster3D);
            if (pointer == null)
                return;
            pointer.Init();
            pointer.raycastMethodContainer.Add(SRRaycastMethodMode.Pointer3DGraphic);
            pointer.raycastMethodContainer.Add(SRRaycastMethodMode.Physics);
        }

        public Vector3? GetGamePadPosition()
        {
            GameObject go = gameobject;
            return go == null ? (Vector3?)null : go.transform.position;
        }

        public Ray? GetGamePadRay()
        {
            GameObject go = gameobject;
            return go == null ? (Ray?)null : new Ray(go.transform.position, go.transform.forward);
        }

        public int GetControlIndex(Transform target)
        {
            GameObject go = gameobject;
            return go != null && target == go.transform ? ID : -1;
        }

        public void GetCursor(Action<GameObject> callBack)
        {
            if (m_cursor != null || gameobject == null)
            {
                callBack?.Invoke(m_cursor);
                return;
            }
            var loader = DependencyInjection.Container.ResolveKeyed<ISRInputAssetLoader>(SRVLInputManager.GetcurrentAssetLoaderKey());
            loader.LoadCursorResource(cursor =>
            {
                m_cursor = cursor;
                if (cursor != null && gameobject != null)
                    cursor.transform.SetParent(gameobject.transform, false);
                callBack?.Invoke(m_cursor);
            });
        }

        public void ChangePadModel(GameObject abObject, Action<GameObject> callBack = null)
        {
            if (m_model != null)
                GameObject.Destroy(m_model);
            m_model = abObject == null || gameobject == null ? null : GameObject.Instantiate(abObject, gameobject.transform);
            callBack?.Invoke(m_model);
        }

        public void SetModelShow(bool bShow)
        {
            if (gameobject != null)
                gameobject.SetActive(bShow);
        }

        public void SetModelLocalRotation(Vector3 rotation) { if (m_model != null) m_model.transform.localEulerAngles = rotation; }
        public void SetModelLocalScate(Vector3 scale) { if (m_model != null) m_model.transform.localScale = scale; }
        public void SetModelLocalPositon(Vector3 pos) { if (m_model != null) m_model.transform.localPosition = pos; }

        public void PlayAnimation(string strAni) { }
        public void Process() { }
        public bool Is3DDevice() { return true; }
        public bool Shock(float time, int strength) { return false; }

        public void Destroy()
        {
            foreach (var raycaster in new List<ISRRaycaster>(dicraycast.Values))
            {
                if (raycaster.raycaster != null)
                    GameObject.Destroy(raycaster.raycaster);
            }
            dicraycast.Clear();
            if (m_cursor != null)
                GameObject.Destroy(m_cursor);
            m_cursor = null;
        }
    }
}
