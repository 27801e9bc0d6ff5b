/*
 * Creates, registers and removes the scene's editable lights. Awake publishes the instance, loads
 * the three light prefabs and creates a "lights" holder under this object. CreateLight
 * instantiates a prefab and passes it to AddLight, which parents it to the holder, adds a
 * PointLight or SpotLight component seeded from the stored default settings, and records it.
 * Lights are keyed by the GameObject that carries their collider, so an object found through its
 * collider maps straight back to its light through TryGetLightDataByGameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Data;
using Game;

namespace VoxelTerrainCore
{
    /// <summary>
    /// 光源管理类    
    /// </summary>
    public class LightManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so Instance is null before this component wakes
        /// and after it is destroyed.
        /// </summary>
        private static LightManager _instance = null;
        public static LightManager Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// The key is the collider-bearing object returned by GetHitObj, which need not be the
        /// light's root. The value is the BaseLight added to the root.
        /// </summary>
        Dictionary<GameObject, BaseLight> allLights = new Dictionary<GameObject, BaseLight>();

        GameObject lightParent;
        GameObject dirLight = null;
        GameObject pointLight = null;
        GameObject spotLight = null;

        /// <summary>
        /// Starting settings that AddLight applies to each new point light. Changing them affects
        /// only lights created afterwards.
        /// </summary>
        private float m_PointLightIntensity =3.0f;
        private float m_PointLightRange = 10.0f;
        private Color m_PointLightColor = Color.white;
        private Vector3 m_PointLightRotate = new Vector3(50, 330, 0);

        /// <summary>
        /// Starting settings that AddLight applies to each new spot light. The angle is applied
        /// before range, color and rotation.
        /// </summary>
        private float m_SpotLightIntensity =3.0f;
        private float m_SpotLightRange = 10.0f;
        private float m_SpotLightAngle = 30.0f;
        private Color m_SpotLightColor = Color.white;
        private Vector3 m_SpotLightRotate = new Vector3(50, 330, 0);
        // 光照参数是否修改? 用于记录光照参数点击重置后恢复
        private bool isChangeParam = false;

        public bool IsChangeParam
        {
            get { return isChangeParam; }
            set { isChangeParam = value; }
        }

        public GameObject CurLight { get; set; }
        public bool IsCanEdit { get { return isCanEdit; } set { isCanEdit = value; } }

        private bool isCanEdit;//能否编辑光照
        public Dictionary<GameObject, BaseLight> AllLight { get { return allLights; } }
        //点光源初始属性
        public float PointLightIntensity { get { return m_PointLightIntensity; } set { m_PointLightIntensity = value; } }
        public float PointLightRange { get { return m_PointLightRange; } set { m_PointLightRange = value; } }
        public Color PointLightColor { get { return m_PointLightColor; } set { m_PointLightColor = value; } }
        public Vector3 PointLightRotate { get { return m_PointLightRotate; } set { m_PointLightRotate = value; } }
        //聚光灯初始属性
        public float SpotLightIntensity { get { return m_SpotLightIntensity; } set { m_SpotLightIntensity = value; } }
        public float SpotLightRange { get { return m_SpotLightRange; } set { m_SpotLightRange = value; } }
        public float SpotLightAngle { get { return m_SpotLightAngle; } set { m_SpotLightAngle = value; } }
        public Color SpotLightColor { get { return m_SpotLightColor; } set { m_SpotLightColor = value; } }
        public Vector3 SpotLightRotate { get { return m_SpotLightRotate; } set { m_SpotLightRotate = value; } }

        /// <summary>
        /// Static, so the last value passed to SetLightParentActive outlives this component.
        /// ResetLightParentActive reapplies it after the holder has been toggled some other way.
        /// </summary>
        static bool s_bLightParentActive = true;
        public void SetLightParentActive(bool bActive)
        {
            lightParent.SetActive(bActive);
            s_bLightParentActive = bActive;
        }

        public void ResetLightParentActive()
        {
            lightParent.SetActive(s_bLightParentActive);
        }

        /// <summary>
        /// Prefab loading goes through TerrainMgr.Instance, so that must already exist when this
        /// runs. CreateLight returns null for any type whose prefab field is null.
        /// </summary>
        void Awake()
        {
            _instance = this;
            dirLight = TerrainMgr.Instance.ResLoader.LoadPrefab("DirLight");
            pointLight = TerrainMgr.Instance.ResLoader.LoadPrefab("PointLight");
            spotLight = TerrainMgr.Instance.ResLoader.LoadPrefab("SpotLight");

            lightParent = new GameObject();
            lightParent.name = "lights";
            lightParent.transform.parent = transform;
        }

        public bool isEditorMode = true;
        public void SetEidtorMode(bool isEditor = true)
        {
            isEditorMode = isEditor;
        }

        public int GetLightCount()
        {
            return allLights.Count;
        }

        /// <summary>
        /// Returns the first object that has a Collider, searching depth-first and starting with
        /// lightGo itself. The recursive call searches each child's subtree before moving on, which
        /// keeps the same depth-first order. hitObj is null when nothing has a collider.
        /// </summary>
        public bool GetHitObj(GameObject lightGo, out GameObject hitObj)
        {
            Transform[] transArr = lightGo.GetComponentsInChildren<Transform>();

            for (int i = 0; i < transArr.Length; i++)
            {
                if (transArr[i].GetComponent<Collider>() != null)
                {
                    hitObj = transArr[i].gameObject;
                    return true;
                }
                else if (transArr[i].gameObject != lightGo)
                {
                    if (GetHitObj(transArr[i].gameObject, out hitObj))
                    {
                        return true;
                    }
                }
            }

            hitObj = null;
            return false;
        }

        //创建光源
        public GameObject CreateLight(LightType type)
        {
            GameObject go = null;
            switch (type)
            {
                case LightType.Line:
                    if (dirLight != null)
                    {
                        go = GameObject.Instantiate(dirLight);
                    }
                    break;
                case LightType.Point:
                    if (pointLight != null)
                    {
                        go = GameObject.Instantiate(pointLight);
                    }
                    break;

                case LightType.Spot:
                    if (spotLight != null)
                    {
                        go = GameObject.Instantiate(spotLight);
                    }
                    break;
                default:
                    go = null;
                    break;
            }
 
            if (go != null)
            {
                AddLight(type, go);
            }

            return go;
        }

        public T CreateLight<T>(LightType type) where T : BaseLight
        {
            GameObject go = CreateLight(type);
            // GetComponent<T> returns null when the object has no T, e.g. asking for SpotLight on
            // a light created as Point.
            return go.GetComponent<T>();
        }

        /// <summary>
        /// A light without any collider is rejected before it is parented, so it stays outside the
        /// holder and is never tracked. On an active object, AddComponent runs the new component's
        /// Awake at once, which caches the Light the following setters write to. Each setter
        /// refreshes the whole Light and raises _OnAttributeChanged.
        /// </summary>
        public void AddLight(LightType type, GameObject lightGo)
        {
            int count = Instance.GetLightCount();
            GameObject hitGo = null;
            if (!GetHitObj(lightGo, out hitGo))
            {

                return;
            }
            lightGo.transform.parent = lightParent.transform;
            BaseLight lightAttribute = null;
            switch (type)
            {
                case LightType.Point:
                    lightAttribute = lightGo.AddComponent<PointLight>();
                    lightAttribute.SetIntensity(m_PointLightIntensity);
                    lightAttribute.SetRange(m_PointLightRange);
                    lightAttribute.SetColor(m_PointLightColor);
                    lightAttribute.SetRotation(m_PointLightRotate);

                    break;
                case LightType.Spot:
                    lightAttribute = lightGo.AddComponent<SpotLight>();
                    lightAttribute.SetIntensity(m_SpotLightIntensity);
                    lightAttribute.SetSpotAngle(SpotLightAngle);
                    lightAttribute.SetRange(m_SpotLightRange);
                    lightAttribute.SetColor(m_SpotLightColor);
                    lightAttribute.SetRotation(m_SpotLightRotate);
                    break;
            }
            // Types other than Point and Spot leave lightAttribute null, so those objects are
            // parented but not recorded.
            if (lightAttribute != null)
            {
                // Dictionary.Add throws if the same collider object is already registered.
                allLights.Add(hitGo, lightAttribute);
            }
        }


        /// <summary>
        /// Linear search by value. Returning right after Remove stops the foreach from continuing
        /// over a modified dictionary, which would throw. Destroy removes the object at the end of
        /// the frame, not immediately.
        /// </summary>
        public void Delete(BaseLight lightAttribute)
        {
            foreach (KeyValuePair<GameObject, BaseLight> k in allLights)
            {
                if (k.Value == lightAttribute)
                {
                    GameObject.Destroy(lightAttribute.gameObject);
                    allLights.Remove(k.Key);
                    return;
                }
            }
        }

        public void DeleteByGuid(string Guid)
        {
            foreach (var k in allLights)
            {
                if (k.Value.GUID == Guid)
                {
                    GameObject.Destroy(k.Value.gameObject);
                    allLights.Remove(k.Key);
                    return;
                }
            }
        }

        /// <summary>
        /// Linear scan that returns the first light whose GUID matches, or null if none does.
        /// </summary>
        public BaseLight GetLightDataByGUID(string guid)
        {
            foreach (KeyValuePair<GameObject, BaseLight> k in allLights)
            {
                if (k.Value.GUID == guid)
                {
                    return k.Value;
                }
            }
            return null;
        }

        public bool TryGetLightDataByGameObject(GameObject gameObject, out BaseLight lightData)
        {
            return allLights.TryGetValue(gameObject, out lightData);
        }

        /// <summary>
        /// Returns a copy, so callers can delete lights while iterating the list.
        /// </summary>
        public List<BaseLight> GetAllLight()
        {
            return new List<BaseLight>(allLights.Values);
        }


        void OnDestroy()
        {
            _instance = null;
        }

        /// <summary>
        /// Destroys only registered lights; objects that AddLight didn't record stay under the
        /// holder.
        /// </summary>
        public void Clear()
        {
            foreach (KeyValuePair<GameObject, BaseLight> k in allLights)
            {
                GameObject.Destroy(k.Value.gameObject);
            }
            allLights.Clear();
        }
    }
}
