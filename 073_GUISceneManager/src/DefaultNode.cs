/*
 * Loads a node from a downloadable asset bundle named by BuildParam. ProtectedLoad asks ResFactory
 * to fetch the file, and the progress callback feeds Progress. In Default mode the completion
 * callback loads the bundle and instantiates a copy of its GameObject as RealObject. In Memory
 * mode the download still starts, but its result is ignored and the node reports success at once.
 */
using System;
using System.Collections.Generic;
using NLua;
using UnityEngine;
using GarreLor;

namespace GUISceneManager
{
    //走默认流程，直接加载ResFactory中的资源的物体
    sealed class DefaultNode : SceneNode
    {
        public DefaultNode(SceneNodeType type) : base(type)
        { }

        public override List<string> GetDependResourceIDs()
        {
            List<string> depend = new List<string>();
            // The only dependency is the node's own resource ID.
            depend.Add(BuildParam);
            return depend;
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
                        ResFactory.Instance.LoadRes(LoaderResType.ASSETBUNDLE, BuildParam, (ResLoaderData baseData) =>
                        {
                            GameObject resObj = ExtractGameObjet(baseData, BuildParam);
                            if (resObj!=null)
                            {
                                // Instantiate makes a scene copy; the name is copied back so it
                                // carries no "(Clone)" suffix.
                                RealObject = GameObject.Instantiate(resObj);
                                RealObject.name = resObj.name;
                            }
                            // IsSuccess is set whether or not a GameObject was extracted; an
                            // extraction failure is only logged.
                            IsSuccess = true;
                        },(LoadProgress progress)=> { }, false);
                    }
                    else
                    {
                        Logger.LogWarning("Load Failed!" + string.Format(" Type: {0}, ResID: {1}", Type, BuildParam));
                        IsSuccess = false;
                    }
                }
            }, (DownloadProgress progress) =>
            {
                // progress is a delegate read by calling it. While downloading, an existing object
                // is renamed to show the value, e.g. "Loading... 0.5".
                Progress = (float)progress();
                if (RealObject != null)
                {
                    RealObject.name = "Loading... " + Progress;
                }
            });

            if(mode==LoadMode.Memory)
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
