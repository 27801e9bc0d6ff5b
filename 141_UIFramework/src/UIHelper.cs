/*
 * Loads a named prefab from the basic UI asset bundle, clones it and passes the clone to an
 * optional callback. The bundle directory comes from the UIFactory singleton. Outside play mode
 * the whole bundle is loaded and the asset is read from it. In play mode the bundle manager is
 * asked for the asset directly. Both paths end in the same local handler, which instantiates the
 * prefab and attaches it to the parent.
 */
using ResourceComponent;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace UIFramework
{
    public class UIHelper
    {
        //UI前端播放用prefab的目录，不放在UI目录是为了避免合包时序管理冲突
        public const string UIBaseCtrlPrefabPath = "UIPrefabs/";

        /// <summary>
        /// Built once at class load from the streaming assets path; being a non-const static, it
        /// can be reassigned at runtime.
        /// </summary>
        public static string UIABDefaultDir = Path.Combine(Application.streamingAssetsPath, @"AIAssistant/AssetBundle/Windows");
        public const string UICtrlOutputPath = "UIOutput";
        public const string UINamespace = "UIFramework";
        public const string UIABName = "uiframebasic";
        public const string UIABDefaultName = "uiframeres";

        public static void CreateControl(string name, Action<GameObject> callback = null, Transform parent = null)
        {
            GameObject resGObj = null;
            Action<GameObject, string> paramCallback = (GameObject prefabObj, string info) =>
            {
                if (prefabObj != null)
                {
                    resGObj = GameObject.Instantiate<GameObject>(prefabObj);
                    if (parent != null && resGObj != null)
                    {
                        // Passing false keeps the clone's local position, rotation and scale
                        // instead of preserving its world transform under the new parent.
                        resGObj.transform.SetParent(parent, false);
                    }
                }
                // The callback runs even when the prefab was not found, receiving null in that
                // case.
                if (callback != null) callback(resGObj);
            };

            if (!Application.isPlaying)
            {
                ABManager.Instance.LoadAB(MonoSingletonBase<UIFactory>.Instance.AbDir, UIABName,
                    (ExtendAB ab, string info) =>
                    {
                        GameObject prefabObj = ab.GetAsset<GameObject>(name);
                        if (paramCallback != null) paramCallback(prefabObj, info);
                    }
                );
            }
            else 
            {
                ABManager.Instance.GetAssetFromAB<GameObject>(MonoSingletonBase<UIFactory>.Instance.AbDir, UIABName, name, paramCallback);
            }
        }
    }
}
