/*
 * Singleton cache of decoration template GameObjects keyed by resource id, with a per-id
 * load-state table and a map from resource id to json resource id read from config at creation.
 * CreateInstance must run first; until then GetInstance returns null. Loading is asynchronous
 * through AssetBundleLoader: prefixed ids load a TerraDecorationWrapper to find the resource id,
 * guid-shaped ids load directly, and other strings are treated as local folder paths. The paths
 * end in AddTemplateByResourceId or a local-path loader, which store the object and invoke the
 * callback, passing null on failure.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using TerrainFactoryPlugin;

namespace VoxelTerrainCore
{
    /// <summary>
    ///     装饰物模板
    /// </summary>
    public class DecorationTemplateMgr
    {
        public struct LoadStateData
        {
            public LoadStateType nType;
            public float fStartLoadTime;
            public string guid;
        }
        public enum LoadStateType
        {
            None = 0,
            Loading,
            Loaded,
            Error,
        }
        private static DecorationTemplateMgr _instance;
        /// <summary>
        /// Templates by resource id; filled only after a successful load or through SetDicTemplate.
        /// </summary>
        private readonly Dictionary<string, GameObject> _dictTemplate = new Dictionary<string, GameObject>();
        private Dictionary<string, LoadStateData> m_dicLoadStateData = new Dictionary<string, LoadStateData>();

        private Dictionary<string, string> resourceIdToJsonResourceIdMap = new Dictionary<string, string>();

        /// <summary>
        /// Only the first call creates the instance and reads the config synchronously; later calls
        /// do nothing.
        /// </summary>
        public static void CreateInstance()
        {
            if (_instance == null)
            {
                _instance = new DecorationTemplateMgr();
                _instance.LoadJsonGuidConfig();
            }
        }

        public static DecorationTemplateMgr GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// Returns null for an id that is unknown, still loading, or failed to load.
        /// </summary>
        public GameObject GetTemplate(string guid)
        {
            if (!_dictTemplate.ContainsKey(guid))
            {
                return null;
            }

            return _dictTemplate[guid];
        }

        public bool IsExistTemplate(string guid)
        {
            return _dictTemplate.ContainsKey(guid);
        }

        /// <summary>
        /// Returns false and leaves data unchanged when the id has no state entry.
        /// </summary>
        public bool GetLoadStateData(string guid, ref LoadStateData data)
        {
            if (!m_dicLoadStateData.ContainsKey(guid))
            {
                return false;
            }

            data = m_dicLoadStateData[guid];

            return true;
        }

        public void DelLoadStateData(string guid)
        {
            if (m_dicLoadStateData.ContainsKey(guid))
            {
                m_dicLoadStateData.Remove(guid);
            }
        }

        /// <summary>
        /// Writes only when no entry exists, so an id already marked Loaded or Error keeps that
        /// state and its start time.
        /// </summary>
        void SetLoadStart(string guid)
        {
            if (!m_dicLoadStateData.ContainsKey(guid))
            {
                LoadStateData tmpData = new LoadStateData();
                tmpData.nType = LoadStateType.Loading;
                tmpData.fStartLoadTime = Time.time;
                tmpData.guid = guid;
                m_dicLoadStateData[guid] = tmpData;
            }
        }

        /// <summary>
        /// Keeps the start time set by SetLoadStart and changes only the state.
        /// </summary>
        void SetLoaded(string guid)
        {
            if (!m_dicLoadStateData.ContainsKey(guid))
            {
                LoadStateData tmpData = new LoadStateData();
                tmpData.nType = LoadStateType.Loaded;
                tmpData.fStartLoadTime = Time.time;
                tmpData.guid = guid;
                m_dicLoadStateData[guid] = tmpData;
            }
            else
            {
                LoadStateData tmpData = m_dicLoadStateData[guid];
                tmpData.nType = LoadStateType.Loaded;
                m_dicLoadStateData[guid] = tmpData;
            }
        }

        public void SetLoadError(string guid)
        {
            if (!m_dicLoadStateData.ContainsKey(guid))
            {
                LoadStateData tmpData = new LoadStateData();
                tmpData.nType = LoadStateType.Error;
                tmpData.fStartLoadTime = Time.time;
                tmpData.guid = guid;
                m_dicLoadStateData[guid] = tmpData;
            }
            else
            {
                LoadStateData tmpData = m_dicLoadStateData[guid];
                tmpData.nType = LoadStateType.Error;
                m_dicLoadStateData[guid] = tmpData;
            }
        }

        /// <summary>
        /// Expects a JSON array of objects that each have JsonGuid and Guid; the first mapping for
        /// a resource id wins. A missing file or a non-array leaves the map empty.
        /// </summary>
        private void LoadJsonGuidConfig()
        {
            var jsonText = AssetUtils.LoadTextSync(FactoryConstants.DECORATION_RESOURCE_ID_TO_JSON_RESOURCE_ID_MAP);
            var jsonConfig = jsonText == null ? null : JsonMapper.ToObject(jsonText);
            if (jsonConfig != null && !jsonConfig.IsEmpty() && jsonConfig.IsArray)
            {
                var jsonConfigArraySize = jsonConfig.Count;
                for (var index = 0; index < jsonConfigArraySize; index++)
                {
                    var jsonConfigItem = jsonConfig[index];
                    if (jsonConfigItem.ContainsKey("JsonGuid") && jsonConfigItem.ContainsKey("Guid"))
                    {
                        var jsonGuid = jsonConfigItem["JsonGuid"].AsString;
                        var resourceId = jsonConfigItem["Guid"].AsString;
                        if (!resourceIdToJsonResourceIdMap.ContainsKey(resourceId))
                        {
                            resourceIdToJsonResourceIdMap.Add(resourceId, jsonGuid);
                        }
                    }
                }
            }
        }

        public string GetJsonResourceIdOrResourceId(string resourceId)
        {
            if (resourceIdToJsonResourceIdMap.ContainsKey(resourceId))
            {
                return resourceIdToJsonResourceIdMap[resourceId];
            }
            else
            {
                return resourceId;
            }
        }

        /// <summary>
        /// An unmapped id is returned without the prefix, so AddTemplateForCore later sends it down
        /// the guid or local-path route.
        /// </summary>
        public string GetPrefixedJsonResourceIdOrResourceId(string resourceId)
        {
            if (resourceIdToJsonResourceIdMap.ContainsKey(resourceId))
            {
                return FactoryConstants.DECORATION_JSON_RESOURCE_ID_PREFIX + resourceIdToJsonResourceIdMap[resourceId];
            }
            else
            {
                return resourceId;
            }
        }

        /// <summary>
        /// The second callback argument is the resource id the template is stored under, or the
        /// local path for local templates; null and empty input give (null, null).
        /// </summary>
        public void AddTemplateForCore(string prefixedJsonResourceIdOrResourceId, Action<GameObject, string> callback)
        {
            if (string.IsNullOrEmpty(prefixedJsonResourceIdOrResourceId))
            {
                callback(null, null);
                return;
            }

            if (prefixedJsonResourceIdOrResourceId.StartsWith(FactoryConstants.DECORATION_JSON_RESOURCE_ID_PREFIX))
            {
                var jsonResourceId = prefixedJsonResourceIdOrResourceId.Remove(0, FactoryConstants.DECORATION_JSON_RESOURCE_ID_PREFIX.Length);
                AddTemplateByJsonResourceId(jsonResourceId, callback);
            }
            else if (StringUtils.IsGuid(prefixedJsonResourceIdOrResourceId))
            {
                var resourceId = prefixedJsonResourceIdOrResourceId;
                AddTemplateByResourceId(resourceId, gameObject => { callback(gameObject, resourceId); });
            }
            else
            {
                AddDecorationTemplateByLocalPath(prefixedJsonResourceIdOrResourceId, gameObject => { callback(gameObject, prefixedJsonResourceIdOrResourceId); });
            }
        }

        /// <summary>
        /// With no json id, loads by resource id. Otherwise loads through the json id and logs an
        /// error if the json resolves to a different resource id, but still passes on the object.
        /// </summary>
        public void AddTemplateByJsonResourceId(string jsonResourceId, string resourceId, Action<GameObject> callback)
        {
            if (string.IsNullOrEmpty(jsonResourceId))
            {
                AddTemplateByResourceIdThenBindJsonResourceId(resourceId, gameObject =>
                {
                    callback?.Invoke(gameObject);
                });
            }
            else
            {
                AddTemplateByJsonResourceId(jsonResourceId, (gameObject, newResourceId) =>
                {
                    if (newResourceId != resourceId)
                    {
                        Debug.LogErrorFormat("{0}(uid in json file: {1}) != {2}.", newResourceId, jsonResourceId, resourceId);
                    }
                    callback?.Invoke(gameObject);
                });
            }
        }

        public void GetResourceIdByJsonResourceId(string jsonResourceId, Action<string> callback)
        {
            AssetBundleLoader.Instance.GetDownLoadResource().LoadObjectByJsonResourceId<TerraDecorationWrapper>(jsonResourceId, wrapper =>
            {
                if (wrapper != null && wrapper.TerraDecoration != null)
                {
                    callback(wrapper.TerraDecoration.ResourceId);
                }
                else
                {
                    callback(null);
                }
            });
        }

        /// <summary>
        /// Storing the mapping lets later resource-id loads find the json id; the wrapper's name is
        /// passed on so no separate name lookup is needed.
        /// </summary>
        public void AddTemplateByJsonResourceId(string jsonResourceId, Action<GameObject, string> callback)
        {
            AssetBundleLoader.Instance.GetDownLoadResource().LoadObjectByJsonResourceId<TerraDecorationWrapper>(jsonResourceId, wrapper =>
            {
                if (wrapper != null && wrapper.TerraDecoration != null)
                {
                    var resourceId = wrapper.TerraDecoration.ResourceId;
                    var name = wrapper.TerraDecoration.Name;

                    resourceIdToJsonResourceIdMap[resourceId] = jsonResourceId; //make sure the mapping exists(the next load operation will not request for json).

                    AddTemplateByResourceId(resourceId, gameObject =>
                    {
                        callback(gameObject, resourceId);
                    }, name);
                }
                else
                {
                    callback(null, null);
                }
            });
        }

        /// <summary>
        /// The callback receives the resource id whether or not the load succeeded.
        /// </summary>
        public void AddTemplate(string resourceId, Action<string> callback)
        {
            AddTemplateByResourceIdThenBindJsonResourceId(resourceId, gameObject =>
            {
                callback?.Invoke(resourceId);
            });
        }

        /// <summary>
        /// For a mapped id the wrapper is loaded only to get a display name and check the ids
        /// match; the template is loaded whatever the wrapper returns.
        /// </summary>
        private void AddTemplateByResourceIdThenBindJsonResourceId(string resourceId, Action<GameObject> callback)
        {
            if (resourceIdToJsonResourceIdMap.ContainsKey(resourceId))
            {
                var jsonResourceId = resourceIdToJsonResourceIdMap[resourceId];
                AssetBundleLoader.Instance.GetDownLoadResource().LoadObjectByJsonResourceId<TerraDecorationWrapper>(jsonResourceId, wrapper =>
                {
                    string name = null;
                    if (wrapper != null && wrapper.TerraDecoration != null)
                    {
                        name = wrapper.TerraDecoration.Name;
                    }
                    if (wrapper != null && wrapper.TerraDecoration != null && wrapper.TerraDecoration.ResourceId != resourceId)
                    {
                        Debug.LogErrorFormat("{0}(uid in json file: {1}) != {2}.", wrapper.TerraDecoration.ResourceId, jsonResourceId, resourceId);
                    }
                    AddTemplateByResourceId(resourceId, callback, name);
                });
            }
            else
            {
                AddTemplateByResourceId(resourceId, callback);
            }
        }

        public void AddTemplateByResourceIdWithoutBindJsonResourceId(string resourceId, Action<GameObject> callback)
        {
            AddTemplateByResourceId(resourceId, callback);
        }

        //不套一层处理，会出现同时加载的时候被加载两次的情况，有啥更好的办法，没有std::map
        private void AddTemplateByResourceId(string resourceId, Action<GameObject> callback, string name = null)
        {
            //保证同一个模板只加载一次
            if (_dictTemplate.ContainsKey(resourceId))
            {
                // A cached template is returned synchronously, before this method returns.
                callback(_dictTemplate[resourceId]);
                return;
            }
            // Marks the id as loading before the asynchronous download begins.
            SetLoadStart(resourceId);
            AssetBundleLoader.Instance.GetDownLoadResource().LoadDecorationFromNDR(resourceId, gameObject =>
            {
                if (gameObject != null)
                {
                    // The object is stored only after it has been named, so GetTemplate returns
                    // null until then, including while the name lookup is pending.
                    if (name != null)
                    {
                        gameObject.name = name;
                        _dictTemplate[resourceId] = gameObject;
                        SetLoaded(resourceId);
                        callback(gameObject);
                    }
                    else
                    {
                        AssetBundleLoader.Instance.GetDownLoadResource().GetResourceName(resourceId, decorationName =>
                        {
                            if (decorationName != null)
                            {
                                gameObject.name = decorationName;
                            }
                            _dictTemplate[resourceId] = gameObject;
                            SetLoaded(resourceId);
                            callback(gameObject);
                        });
                    }
                }
                else
                {
                    // The failure is recorded, and the callback receives null.
                    SetLoadError(resourceId);
                    callback(gameObject);
                }
            });
        }
        
        void AddDecorationTemplateByLocalPath(string resourceId, Action<GameObject> callback)
        {
            GameObject decorationObj = null;
            // Local templates are cached in DecorationManager by path, and the bundle path is
            // always resolved for the PC platform.
            if (!(DecorationManager.Instance.m_dicLocalDecObj.ContainsKey(resourceId)))
            {
                string resPath = LocalResFolderStandard.GetLocalResPath(resourceId, LocalResFolderStandard.ResPlatform.PC);
                if (resPath == null)
                {
                    Debug.LogError("Get AssetBundle Path Error!");
                    callback(null);
                    return;
                }
                AssetBundleLoader.Instance.GetLoadLocalResource().LoadLocalGameObject(resPath, obj =>
                {
                    decorationObj = obj;
                    if (decorationObj==null)
                    {
                        Debug.LogError("Get DecorationObject Error!");
                        callback(null);
                        return;
                    }
                    // Adds the object only if the path is not already a key, so the template cache
                    // keeps the first object stored.
                    SetDicTemplate(resourceId, decorationObj);
                    // A later load of the same path replaces the stored object.
                    DecorationManager.Instance.m_dicLocalDecObj[resourceId] = decorationObj;
                    callback(decorationObj);
                });
            }
            else
            {
                decorationObj = DecorationManager.Instance.m_dicLocalDecObj[resourceId];
                callback(decorationObj);
            }
        }

        /// <summary>
        /// Distant-view templates are cached in DistanceViewManager, and each object is renamed to
        /// the last path segment; for example "a/b/c" gives "c".
        /// </summary>
        public void AddDisTemplateByLocalPath(string resourceId, Action<GameObject> callback)
        {
            GameObject disTantViewGameObj = null;
            if (!(DistanceViewManager._Instance.templateGameObjDic.ContainsKey(resourceId)))
            {
                var strings = resourceId.Split('/');
                string distantName = strings[strings.Length - 1];
                string resPath = LocalResFolderStandard.GetLocalResPath(resourceId, LocalResFolderStandard.ResPlatform.PC);
                if (resPath == null)
                {
                    Debug.LogError("Get AssetBundle Path Error!");
                    callback(null);
                    return;
                }
                AssetBundleLoader.Instance.GetLoadLocalResource().LoadLocalGameObject(resPath, obj =>
                {
                    disTantViewGameObj = obj;
                    if (disTantViewGameObj == null)
                    {
                        Debug.LogError("Get DisTantViewGameObject Error!");
                        callback(null);
                        return;
                    }
                    // ReSharper disable once PossibleNullReferenceException
                    disTantViewGameObj.name = distantName;
                    DistanceViewManager._Instance.templateGameObjDic[resourceId] = disTantViewGameObj;
                    callback(disTantViewGameObj);
                });
            }
            else
            {
                disTantViewGameObj = DistanceViewManager._Instance.templateGameObjDic[resourceId];
                callback(disTantViewGameObj);
            }
        }

        /// <summary>
        /// The first object stored for a guid is kept; later calls do nothing.
        /// </summary>
        public void SetDicTemplate(string guid, GameObject decGameObject)
        {
            if (!_dictTemplate.ContainsKey(guid))
                _dictTemplate.Add(guid, decGameObject);
        }
    }
}
