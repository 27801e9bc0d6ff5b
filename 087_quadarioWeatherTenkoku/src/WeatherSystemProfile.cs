/*
 * Describes, as JSON-serializable data, every resource id the Tenkoku weather system loads,
 * grouped into prefab, texture, other, audio and shader structs. LoadByJson and ToJson convert it
 * to and from JSON with Unity's JsonUtility. ToLocalPath rewrites each id into a path under the
 * StreamingAssets folder, and ResolveDepend collects all ids by reflection into a duplicate-free
 * list. ObjectBind separately indexes a Transform hierarchy by child name for component and
 * GameObject lookups. FogType lists fog modes with fixed numeric values.
 */
using quadario.Weather.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace quadario.Weather.Tenkoku
{
    /// <summary>
    /// Holds public fields only, so JsonUtility serializes each group struct as a nested object;
    /// TenkokuResourceBuilder.LoadResource reads the same fields to queue its loads.
    /// </summary>
    public class WeatherSystemResourceData
    {
        public Prefabs prefab;
        public Textures texture;
        public Others other;
        public Audios audio;
        public Shaders shader;

        /// <summary>
        /// Any exception during parsing is logged and turned into a null return, so callers must
        /// check the result before using it.
        /// </summary>
        public static WeatherSystemResourceData LoadByJson(string json)
        {
            try
            {
                return JsonUtility.FromJson<WeatherSystemResourceData>(json);
            }
            catch (Exception)
            {
                UnityEngine.Debug.LogError("天气系统json数据存在错误");
                return null;
            }
        }

        public string ToJson()
        {
            return JsonUtility.ToJson(this);
        }

        public override string ToString()
        {
            return ToJson();
        }

        /// <summary>
        /// Prefixes every id in place with the StreamingAssets subfolder path; for example, starMap
        /// "tex/stars" becomes streamingAssetsPath + "/WeatherModule/LocalRes/tex/stars".
        /// </summary>
        public void ToLocalPath()
        {
            string persistupPath = UnityEngine.Application.streamingAssetsPath + "/WeatherModule/LocalRes/";

            // If the folder is missing, an error is logged and every id is left unchanged.
            if (!System.IO.Directory.Exists(persistupPath))
            {
                UnityEngine.Debug.LogError("资源不存在：" + persistupPath);
                return;
            }

            // Nothing checks whether an id already carries the prefix, so each call adds it once
            // more.
            prefab.tenkokuObject = persistupPath + prefab.tenkokuObject;

            texture.distortTex = persistupPath + texture.distortTex;
            texture.masterRamp = persistupPath + texture.masterRamp;
            texture.starMap = persistupPath + texture.starMap;

            other.flare = persistupPath + other.flare;
            other.starData = persistupPath + other.starData;

            audio.dayAmbient = persistupPath + audio.dayAmbient;
            audio.nightAmbient = persistupPath + audio.nightAmbient;
            audio.rain = persistupPath + audio.rain;
            audio.windAmbient = persistupPath + audio.windAmbient;
            audio.windHigh = persistupPath + audio.windHigh;
            audio.windLow = persistupPath + audio.windLow;

            // Each array element is prefixed separately, keeping the array's length and order.
            for (int i = 0; i < audio.thunderClose.Length; i++)
            {
                audio.thunderClose[i] = persistupPath + audio.thunderClose[i];
            }
            for (int i = 0; i < audio.thunderDistant.Length; i++)
            {
                audio.thunderDistant[i] = persistupPath + audio.thunderDistant[i];
            }
            for (int i = 0; i < audio.thunderMedium.Length; i++)
            {
                audio.thunderMedium[i] = persistupPath + audio.thunderMedium[i];
            }

            shader.blur = persistupPath + shader.blur;
            shader.fxFog = persistupPath + shader.fxFog;
            shader.skyboxElek = persistupPath + shader.skyboxElek;
            shader.skyboxLegacy = persistupPath + shader.skyboxLegacy;
            shader.skyElekScatter = persistupPath + shader.skyElekScatter;
            shader.sunShafts = persistupPath + shader.sunShafts;
            shader.temporalReprojection = persistupPath + shader.temporalReprojection;
            shader.velocityBuffer = persistupPath + shader.velocityBuffer;
        }

        /// <summary>
        /// Returns every non-empty id from all groups, in field order, with duplicates removed.
        /// </summary>
        public List<string> ResolveDepend()
        {
            List<string> ls = new List<string>();
            // Only public instance fields are scanned, at two levels: the groups here, then each
            // group's own public instance fields.
            FieldInfo[] fieldinfos = typeof(WeatherSystemResourceData).GetFields(BindingFlags.Public | BindingFlags.Instance);
            // 遍历所有的字段
            foreach (FieldInfo fi in fieldinfos)
            {
                Debug.LogFormat("<color=green>FieldName : {0}</color>", fi.Name);
                // 遍历在引用中的字段
                foreach (FieldInfo ffi in fi.FieldType.GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    Debug.LogFormat("<color=yellow>FieldName : {0}</color>", ffi.Name);

                    // fi.GetValue returns the group struct boxed; it is only read here, so the
                    // member value is taken from that boxed copy.
                    object guidValue = ffi.GetValue(fi.GetValue(this));
                    // A string is added when non-empty, each element of a string[] is added when
                    // non-empty, and a value of any other type is only logged.
                    if (guidValue is string)
                    {
                        string guid = guidValue as string;
                        UnityEngine.Debug.Log("<color=white>Value is string</color>");
                        UnityEngine.Debug.Log(guid);
                        if (string.IsNullOrEmpty(guid))
                        {
                            UnityEngine.Debug.LogError("Guid is NullOrEmpty");
                        }
                        else
                        {
                            ls.Add(guid);
                        }
                    }
                    else if (guidValue is string[])
                    {
                        UnityEngine.Debug.Log("<color=white>Value is string[]</color>");
                        var guids = guidValue as string[];
                        foreach (var guid in guids)
                        {
                            UnityEngine.Debug.Log(guid);
                            if (string.IsNullOrEmpty(guid))
                            {
                                UnityEngine.Debug.LogError("Guid is NullOrEmpty");
                            }
                            else
                            {
                                ls.Add(guid);
                            }
                        }
                    }
                    else
                    {
                        UnityEngine.Debug.Log("<color=white>Value is </color>" + ffi.FieldType?.ToString());
                    }
                }
            }
            // Distinct keeps the first occurrence of each id in its original order; for example,
            // rain "a" and thunderClose ["a", "b"] yield ["a", "b"].
            return ls.Distinct().ToList();
        }
    }

    /// <summary>
    /// Maps child names to their Transforms for the whole hierarchy below a root, so later lookups
    /// by name need no search.
    /// </summary>
    public class ObjectBind
    {
        // 这里存储UI上的组件 key是控件名，Value是组件
        public Dictionary<string, Transform> dic;
        /// <summary>
        /// Builds the name map right away; the root Transform itself is not added, only its
        /// descendants.
        /// </summary>
        public ObjectBind(Transform tran)
        {
            dic = new Dictionary<string, Transform>();
            InitPrefabUI(tran);
        }

        /// <summary>
        /// 初始化Prefab身上的所有UI控件
        /// </summary>
        /// <param name="trans"></param>
        public void InitPrefabUI(Transform trans)
        {
            // Walks depth-first, adding each child before its descendants; if two transforms share
            // a name, only the first one reached is kept, so later ones cannot be looked up.
            for (int i = 0; i < trans.childCount; i++)
            {
                Transform child = trans.GetChild(i);
                // Both branches register the child under its name, but only a child with children
                // of its own is walked further.
                if (child.childCount > 0)
                {
                    if (!dic.ContainsKey(child.name))
                    {
                        dic.Add(child.name, child);
                    }
                    InitPrefabUI(child);
                }
                else if (child.childCount == 0)
                {
                    if (!dic.ContainsKey(child.name))
                    {
                        dic.Add(child.name, child);
                    }
                }
            }
        }

        /// <summary>
        /// 获取组件
        /// </summary>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public T GetComponent<T>(string nodeName)
        {
            // A name that is not in the map returns default(T), which is null for component types.
            if (dic.ContainsKey(nodeName))
            {
                var tran = dic[nodeName];
                // Unity's overloaded null check treats a destroyed Transform as null, so such an
                // entry also falls through to the default result.
                if (tran != null)
                    return tran.GetComponent<T>();
            }
            return default(T);
        }

        /// <summary>
        /// 获取GameObject
        /// </summary>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public GameObject GetGameObject(string nodeName)
        {
            if (dic.ContainsKey(nodeName))
            {
                var tran = dic[nodeName];
                if (tran != null)
                    return tran.gameObject;
            }
            return null;
        }
    }

    /// <summary>
    /// Serializable lets JsonUtility read and write these group structs as nested objects of
    /// WeatherSystemResourceData.
    /// </summary>
    [Serializable]
    public struct Prefabs
    {
        public string tenkokuObject;
    }

    [Serializable]
    public struct Textures
    {
        public string distortTex;
        public string masterRamp;
        public string starMap;
    }

    [Serializable]
    public struct Others
    {
        public string starData;
        public string flare;
    }

    [Serializable]
    public struct Audios
    {
        public string dayAmbient;
        public string nightAmbient;
        public string rain;
        public string windAmbient;
        public string windHigh;
        public string windLow;
        /// <summary>
        /// Each element is a separate id; LoadResource queues one load per element and stores the
        /// clip at the same index.
        /// </summary>
        public string[] thunderClose;
        public string[] thunderDistant;
        public string[] thunderMedium;
    }

    [Serializable]
    public struct Shaders
    {
        public string skyboxElek;
        public string skyboxLegacy;
        public string temporalReprojection;
        public string velocityBuffer;
        public string skyElekScatter;
        public string fxFog;
        public string sunShafts;
        public string blur;
    }

    /// <summary>
    /// Members have explicit numeric values; TenkokuResourceBuilder imports this enum under the
    /// alias WeatherFogType.
    /// </summary>
    public enum FogType
    {
        Tenkoku = 0,
        Linear = 1,
        Exponential = 2,
        ExponentialSquared = 3
    }
}
