/*
 * A serializable description of a static sky setup: the skybox kind and asset reference, tint,
 * exposure and rotation, lights and effects, plus ambient, fog and reflection settings. It is
 * converted to and from JSON with Unity's JsonUtility. ResolveDepend gathers the asset references
 * the setup needs into a deduplicated list. Collocation also uses this class as a plain container
 * for its ambient and fog snapshot.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
namespace quadario.Weather.Common
{
    public class StaticSkyboxData
    {
        /// <summary>
        /// JsonUtility writes enums as their integer values, so reordering these members changes
        /// the meaning of saved data.
        /// </summary>
        public enum SkyboxType
        {
            SixsSlided,
            Cubemap,
        }
        public string name;
        public string version;
        public SkyboxType skyboxType = SkyboxType.SixsSlided;
        public string hdr; // 天空盒
        public Color tintColor;
        public float exposure;
        public float rotation;
        public List<StaicSkyboxLightData> lights;
        public List<StaticSkyEffectData> effects;
        public string skybox; // custom skybox material.

        /// <summary>
        /// Collocation stores an AmbientMode cast to int here, and a FogMode cast to int in
        /// fogMode.
        /// </summary>
        public int ambientSource = 0;//环境
        public float ambientIntensity;
        public Color skyColor;
        public Color equatorColor;
        public Color groundColor;
        public Color ambientColor;

        public int fogMode = 0;//雾效
        public bool enableFog;//开启雾效
        public Color fogColor;//雾颜色
        public float linearFogStart;//雾开始
        public float linearFogEnd;//雾结束
        public float fogDensity;//雾浓度

        public int refResolution;
        public float refIntensity;
        public int refBounces;
        public bool enableRef;
        public int reflectMode;// REF模式
        public ReflectionProbeData reflectionProbeData; // 自定义反射探针


        /// <summary>
        /// 从json格式反序列化
        /// </summary>
        /// <returns></returns>
        public static StaticSkyboxData LoadByJson(string json)
        {
            try
            {
                // Malformed JSON makes JsonUtility throw; the handler logs it and the method
                // returns null, so callers must check for null.
                return JsonUtility.FromJson<StaticSkyboxData>(json);
            }
            catch (System.Exception e)
            {
                Debug.LogError("静态天空Json数据存在错误" + e);
            }

            return null;
        }
        /// <summary>
        /// 序列化成Json
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            return JsonUtility.ToJson(this);
        }

        /// <summary>
        /// Makes logging an instance print its full JSON.
        /// </summary>
        public override string ToString() { return ToJson(); }

        /// <summary>
        /// 解析依赖资源
        /// </summary>
        /// <returns></returns>
        public List<string> ResolveDepend()
        {
            var res = new List<string>();
            // A missing hdr is logged as an error, but the list is still returned without it.
            if (string.IsNullOrEmpty(hdr))
            {
                Debug.LogError("hdr is NullOrEmpty");
            }
            else
            {
                res.Add(hdr);
            }

            if(reflectionProbeData != null)
            {
                if (string.IsNullOrEmpty(reflectionProbeData.customCubmapGuid))
                {
                    // A missing cubemap guid is logged only at normal level, because the custom
                    // probe cubemap is optional.
                    Debug.Log("reflectCubmapGuid is NullOrEmpty");
                }
                else
                {
                    res.Add(reflectionProbeData.customCubmapGuid);
                }
            }
            
            Debug.LogFormat("<color=white>StaticSkyboxData的依赖资源解析完成</color>");
            // Distinct drops repeats, so if hdr and the cubemap guid are both "a" the result holds
            // one "a".
            return res.Distinct().ToList();
        }
    }
}
