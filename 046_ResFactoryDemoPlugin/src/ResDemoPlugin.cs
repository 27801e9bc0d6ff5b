using Tomato.Modularity;
using UnityEngine;
using GarreLor;
using NDPluginsKit.FrameworkAttribute;

namespace ResFactoryDemoPlugin
{
    [ModuleAttribute(ModuleName = "ResFactoryDemoPlugin", OnDemand = true)]
    public class ResDemoPlugin : IModule
    {
        public void Initialize(object parameter)
        {
            // The factory reads its hosts from StreamingAssets/GarreLor/ResManagerConfig.json; a host that has
            // initialized it already keeps its own settings.
            ResFactory.Instance.Init(Application.persistentDataPath + "/ResFactoryDemo/");
        }

        /// <summary>
        /// 加载模型示例
        /// </summary>
        [FrameworkMenuItem("资源工厂/创建模型", 2)]
        static void OnCreateModel()
        {
            string resID = "0ed085b5-3b07-4e16-8a77-cfba451ebffb";
            // The callback runs after the download finishes, so the light below is created first
            // and the model appears later.
            ResFactory.Instance.GetAssetFile(resID, delegate(DownloadData getResult)
                {
                    if (!string.IsNullOrEmpty(getResult.Error))
                    {
                        Debug.LogError(getResult.Error);
                    }

                     // This runs even when the download reported an error, so the load is
                     // attempted anyway and any failure surfaces through errorMsg below.
                     // The downloaded file is an asset bundle holding the model prefab.
                     ResFactory.Instance.LoadRes(LoaderResType.GameObject, resID, delegate(ResLoaderData loadResult)
                        {
                            if (loadResult.Get() != null)
                            {
                                // A prefab result is cloned; the loaded asset itself is never
                                // placed in the scene.
                                GameObject go = GameObject.Instantiate(loadResult.Get() as GameObject);

                                go.transform.localPosition = new Vector3(0, -0.8f, 0);
                                go.transform.localScale = new Vector3(1, 1, 1);
                                go.transform.localEulerAngles = new Vector3(-12.66f, 42.8f, 0);
                            }
                            // Checked independently of the null test, so a result can both place a
                            // model and log an error.
                            if (!string.IsNullOrEmpty(loadResult.errorMsg))
                            {
                                Debug.LogError(loadResult.errorMsg);
                            }
                        }, null, false, "");
                }, null, false, "");

            // 添加灯光
            GameObject light = new GameObject("Directional light", typeof(Light));
            // The constructor already attached a Light, so this lookup finds it rather than
            // returning null.
            Light lightCOMP = light.GetComponent<Light>();
            lightCOMP.color = new Color(1, 1, 1, 1);
            lightCOMP.type = LightType.Directional;
            light.transform.localPosition = Vector3.zero;
            light.transform.localRotation = Quaternion.identity;
            light.transform.localScale = Vector3.one;
        }
    }
}
