/*
 * Loads a node from a prefab resource named by BuildParam and restores the global render settings
 * whenever the node is unloaded or destroyed. ProtectedLoad downloads the file through ResFactory,
 * and the progress callback updates Progress. In Default mode it then loads the file as a prefab
 * and uses the returned GameObject itself as RealObject. In Memory mode the download starts, but
 * its result is ignored and success is reported at once. RenderSettings is shared by the whole
 * Unity scene, so Unload and Destroy reset it before the base class releases the node.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GarreLor;

namespace GUISceneManager
{
    class UnitySceneNode : SceneNode
    {
        public UnitySceneNode(SceneNodeType type) : base(type)
        { }

        public override List<string> GetDependResourceIDs()
        {
            List<string> depend = new List<string>();
            depend.Add(BuildParam);
            return depend;
        }

        public override void Unload()
        {
            ResetSkyBox();          
            base.Unload();
        }

        public override void Destroy()
        {
            ResetSkyBox();
            base.Destroy();
        }

        /// <summary>
        /// unity默认天空盒子
        /// </summary>
       private void ResetSkyBox()
        {
            // If no material is found under that Resources path, Load returns null and the skybox
            // is cleared.
            Material defultMaterial = Resources.Load<Material>("Resources/unity_builtin_extra/Default-Skybox");
            RenderSettings.skybox = defultMaterial;
            RenderSettings.ambientIntensity = 1.0f;
            RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Skybox;
            RenderSettings.ambientSkyColor = new Color(54, 58, 66, 255);
            RenderSettings.ambientEquatorColor = new Color(29, 32, 34, 255);
            RenderSettings.ambientGroundColor = new Color(12, 11, 9, 255);
            // Fog is switched off, and the fog values below are reset too, so a later enable
            // starts from them.
            RenderSettings.fog = false;
            RenderSettings.fogColor = new Color(128, 128, 128, 255);
            RenderSettings.fogMode = FogMode.ExponentialSquared;
            RenderSettings.fogDensity = 0.01f;
            RenderSettings.fogStartDistance = 0;
            RenderSettings.fogEndDistance = 300;
        }

        protected override void ProtectedLoad(object data = null)
        {
            //下载资源
            ResFactory.Instance.GetAssetFile(BuildParam, (DownloadData downloadData) =>
            {
                if(mode==LoadMode.Default)
                {
                    if (string.IsNullOrEmpty(downloadData.Error))
                    {
                        ResFactory.Instance.LoadRes(LoaderResType.PREFAB, BuildParam, (ResLoaderData baseData) =>
                        {
                            GameObject resObj = ExtractGameObjet(baseData, BuildParam);
                            string name = resObj != null ? resObj.name : null;
                            if (resObj!=null)
                            {
                                // Unlike DefaultNode, the loaded object is used directly, with no
                                // Instantiate call.
                                RealObject = resObj;
                                RealObject.name = name;               
                            }
                            // Success is set even when extraction failed and only a warning was
                            // logged.
                            IsSuccess = true;
                        }, (LoadProgress progress) => { }, false);
                    }
                    else
                    {
                        Logger.LogWarning("Load Failed!" +string.Format("type:{0},resID:{1}",Type,BuildParam));
                        IsSuccess = false;
                    }
                }
            }, (DownloadProgress progress) =>
            {
                // progress is a delegate read by calling it. An existing object shows the value in
                // its name, e.g. "Loading... 0.25".
                Progress = (float)progress();
                if (RealObject != null)
                {
                    RealObject.name = "Loading... " + Progress;
                }
            });

            if (mode == LoadMode.Memory)
            {
                IsSuccess = true;
            }
        }

        private GameObject ExtractGameObjet(ResLoaderData data, string resID)
        {
            GameObject go = data.Get() as GameObject;
            if (go == null)
            {
                Logger.LogWarning("Extract Gameobject From " + resID + " Failed !");
                return null;
            }
            return go;
        }
    }
}
