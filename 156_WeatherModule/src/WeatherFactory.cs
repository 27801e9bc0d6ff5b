/*
 * Builds weather scene objects from a resource ID. Load fetches a JSON config through ResFactory
 * and tests which data type it deserializes as, then asks WeatherProvider to open either a dynamic
 * weather system or a static skybox. A dynamic config first needs a second download of the style
 * template named by its resourceGUID. Each successful build puts the provider's module object
 * under a new parent GameObject that carries a WeatherDestoryCheck, and records the resID against
 * that parent for GetBuildParam. Every deserialization uses IgnoreTransformResolver, so
 * Transform-typed members are skipped.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using CustomTypeInterface;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using quadario.Weather.Common;
using quadario.Weather.StaticSkybox;
using quadario.Weather.Tenkoku;
using Tenkoku.Core;
using Tomato.Modularity;
using UnityEngine;
using GarreLor;
using Debug = UnityEngine.Debug;

namespace WeatherModule {
    [Module(ModuleName = "WeatherModule", OnDemand = true)]
    public class WeatherFactory : ICustomTypeFactory, IModule {
        /// <summary>
        /// Created by the Instance getter on first access. The constructor is public, so other
        /// instances can also be made directly.
        /// </summary>
        private static WeatherFactory _instance;

        private string _downloadPath = String.Format("{0}/cache/file/", Application.streamingAssetsPath);

        /// <summary>
        /// Maps each wrapper GameObject built by Load to the resID it came from. GetBuildParam
        /// reads it.
        /// </summary>
        private readonly Dictionary<GameObject, string> _objectDict = new Dictionary<GameObject, string>();
        private string _weatherResGuid;
        private GameObject _moduleGo;
        private WeatherSystemControl _control;
        private bool _init;
        private WeatherProvider _provider;

        /// <summary>
        /// The check on the most recently built wrapper. Before the next wrapper is made, its
        /// isExitLastWeatherOnDestory flag is set to false.
        /// </summary>
        private WeatherDestoryCheck _lastDestoryCheck;

        public WeatherFactory() {
            _provider = WeatherProvider.instance;
        }

        public static WeatherFactory Instance {
            get {
                if (_instance == null) {
                    _instance = new WeatherFactory();
                }
                return _instance;
            }
        }

        /// <summary>
        /// On failure loadFinished receives (false, null), and on success it receives (true,
        /// wrapper). A null resID throws ArgumentNullException, and an empty one throws
        /// ArgumentException.
        /// </summary>
        public void Load(string resID, Action<bool, GameObject> loadFinished, Action<float> loadProgress,
            object loadData = null) {
            if (resID == null) throw new ArgumentNullException("resID");
            if (resID == "") throw new ArgumentException("resID");

            // sw times the whole build for the success logs, and st times only how long the config
            // download takes.
            var sw = new Stopwatch();
            sw.Start();

            Stopwatch st = Stopwatch.StartNew();
            ResFactory.Instance.GetAssetFile(resID, (DownloadData res) => {
                Debug.Log("-load config:" + st.ElapsedMilliseconds);
                if (res == null || string.IsNullOrEmpty(res.LocalPath)) {
                    Debug.LogWarning("天气系统创建失败");
                    loadFinished?.Invoke(false, null);
                    return;
                }
                string json = File.ReadAllText(res.LocalPath);

                // The order of the checks matters. By default Json.NET ignores unknown members, so
                // most JSON objects deserialize as either type. The "skyboxType" text check is
                // what sends a static skybox config past this branch to the StaticSkyboxData test.
                if (TryParseJsonType<WeatherSystemData>(json) && !json.Contains("skyboxType")) {
                    WeatherSystemData data =
                        JsonConvert.DeserializeObject<WeatherSystemData>(json,
                            new JsonSerializerSettings {ContractResolver = new IgnoreTransformResolver()});

                    // The style template must be local before OpenNdrTenkoku is called with its
                    // GUID. The returned path itself is not used here.
                    PrepareResourceFile(data.resourceGUID, (bool succ, string localPath) => {
                        if (!succ) {
                            Debug.LogWarning(string.Format("天气系统创建失败:风格模板文件{0}下载失败", data.resourceGUID));
                            loadFinished?.Invoke(false, null);
                            return;
                        }
                        // This is set before the provider call, so it keeps the GUID even if
                        // opening fails.
                        _weatherResGuid = data.resourceGUID;
                        _provider.OpenNdrTenkoku(data.resourceGUID, result => {
                            if (!result.IsSuccess) {
                                Debug.LogWarning(String.Format("天空天气创建失败:{0}", result.ErrorMsg));
                                loadFinished?.Invoke(false, null);
                            } else {
                                _control = result.Object as WeatherSystemControl;
                                GameObject go = _control.tenkokuModule.gameObject;
                                _moduleGo = go;
                                if (_lastDestoryCheck != null) _lastDestoryCheck.isExitLastWeatherOnDestory = false;//重置上一个场景(天气系统关联不同场景)
                                GameObject newGo = new GameObject(String.Format("DynamicWeather_{0}", resID));
                                // This new check is the one the next successful Load will reset.
                                _lastDestoryCheck = newGo.AddComponent<WeatherDestoryCheck>();
                                _moduleGo.transform.SetParent(newGo.transform);
                                _objectDict[newGo] = resID;

                                // The deserialized config is applied after the module has been
                                // re-parented under the wrapper.
                                _control.UpdateData(data);

                                Debug.Log(String.Format("天气创建结束，耗时{0}ms", sw.ElapsedMilliseconds));

                                loadFinished?.Invoke(true, newGo);
                            }
                        });
                    });
                } else if (TryParseJsonType<StaticSkyboxData>(json)) {
                    // The static branch passes resID itself rather than a GUID from the JSON, and
                    // it downloads nothing extra.
                    _provider.OpenNdrStaticSkybox(resID, result => {
                        if (!result.IsSuccess) {
                            Debug.LogWarning(String.Format("静态天空创建失败:{0}", result.ErrorMsg));
                            loadFinished?.Invoke(false, null);
                        } else {
                            StaticSkyboxControl skyboxControl = result.Object as StaticSkyboxControl;
                            GameObject go = skyboxControl.staticSkyboxModule.gameObject;
                            if (_lastDestoryCheck != null) _lastDestoryCheck.isExitLastWeatherOnDestory = false;//重置上一个场景(天气系统关联不同场景)
                            GameObject newGo = new GameObject(String.Format("StaticWeather_{0}", resID));
                            _lastDestoryCheck = newGo.AddComponent<WeatherDestoryCheck>();
                            go.transform.SetParent(newGo.transform);
                            _objectDict[newGo] = resID;
                            Debug.Log(String.Format("天气(静态天空)创建结束，耗时{0}ms", sw.ElapsedMilliseconds));

                            loadFinished?.Invoke(true, newGo);
                        }
                    });
                } else {
                    Debug.LogWarning("天气系统创建失败");
                    loadFinished?.Invoke(false, null);
                }
            }, null, false, "CONFIG_FILE");
        }

        /// <summary>
        /// Searches go and its children for a TenkokuModule and returns null if there is none. It
        /// wraps a new WeatherSystemControl, not the _control kept by Load.
        /// </summary>
        public TenkokuPresentationControler GetControler(GameObject go) {
            if (go == null) throw new ArgumentNullException("go");
            TenkokuModule manager = go.GetComponentInChildren<TenkokuModule>();
            if (manager == null) return null;
            return new TenkokuPresentationControler(new WeatherSystemControl(manager));
        }

        /// <summary>
        /// Rejects a control whose module is missing or already destroyed before wrapping it.
        /// </summary>
        public TenkokuPresentationControler GetController(WeatherSystemControl tenkokuControl) {
            if (tenkokuControl == null) throw new ArgumentNullException("tenkokuControl");
            if (tenkokuControl.tenkokuModule == null) throw new ArgumentException("the tenkokuModule of the tenkokuControl is null or destroyed", "tenkokuControl");
            return new TenkokuPresentationControler(tenkokuControl);
        }

        /// <summary>
        /// Only wrappers are keys, so passing the child module object returns null. A null obj
        /// makes the dictionary lookup throw ArgumentNullException.
        /// </summary>
        public string GetBuildParam(GameObject obj) {
            if (_objectDict.ContainsKey(obj)) {
                return _objectDict[obj];
            } else return null;
        }

        //  	被构建的对象可能会依赖一些资源，比如天气模板、特效等。
        // 	除了检测被构建的资源本身是否已下载，框架还需要知道这个资源依赖的东西也下载完了。
        // 	GetDependResourceIDs 返回依赖资源的ID列表，用与检测这些依赖资源是否都下载到了本地。
        public List<string> GetDependResourceIDs(GameObject go) {
            // Returns a fresh empty list on every call, so no dependencies are reported.
            return new List<string>();
        }

        public void Initialize(object parameter) {
            if (_init) return;
            Debug.Log("<color=yellow>Weather Factory Initialize</color>");
        }

        /// <summary>
        /// Succeeds when deserialization yields a non-null object. The JSON literal null therefore
        /// gives false, and any exception is logged as a warning and also gives false. Type name
        /// and elapsed milliseconds are logged on each successful parse.
        /// </summary>
        public bool TryParseJsonType<T>(string json, bool canMissingMember = false) {
            try {
                Stopwatch sw = Stopwatch.StartNew();
                var data = JsonConvert.DeserializeObject<T>(json,
                    new JsonSerializerSettings {ContractResolver = new IgnoreTransformResolver()});
                Debug.Log(String.Format("{0} is {1}",typeof(T),sw.ElapsedMilliseconds));
                return data != null;
            } catch (Exception e) {
                Debug.LogWarning(e);
                return false;
            }
        }

        /// <summary>
        /// Reports (true, LocalPath) when the download yields a path, and (false, "") when the
        /// result is null or its path is empty.
        /// </summary>
        private void PrepareResourceFile(string resId, Action<bool, string> callback) {
            ResFactory.Instance.GetAssetFile(resId,
                (DownloadData res) => {
                    if (res != null && !string.IsNullOrEmpty(res.LocalPath)) callback(true, res.LocalPath);
                    else callback(false, "");
                }, null, false, "CONFIG_FILE");
        }

        /// <summary>
        /// Marks every Transform-typed property as ignored, so such a member in WeatherSystemData
        /// or StaticSkyboxData keeps its default value during deserialization. All other properties
        /// follow the default contract.
        /// </summary>
        private class IgnoreTransformResolver : DefaultContractResolver {
            protected override JsonProperty CreateProperty(MemberInfo member,
                MemberSerialization memberSerialization) {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                if (property.PropertyType == typeof(Transform)) {
                    property.Ignored = true;
                }
                return property;
            }
        }
    }
}
