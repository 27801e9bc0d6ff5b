/*
 * Lazily creates the search panel and the result panel from asset bundles and keeps each one in a
 * static field, so later calls reuse the same instance. Each Show method instantiates the prefab
 * stored at AbPath plus a fixed lower-case name. It adds the panel component if the prefab lacks
 * one, optionally reparents the panel, centres it and activates it. SearchType is shared state
 * that the result dialog reads to choose which site to open.
 */
using System;
using CEF;
using UnityEngine;
using UnityEngine.UI;

namespace PediaSearch
{
    public static class PediaSearchManager
    {
        private const string PediaSearchPanelName = "pediasearchpanel";
        private const string PediaSearchResultPanelName = "pediasearchresultpanel";

        public static GameObject pediaSearchPanelObj = null;
        public static GameObject pediaSearchResultPanelObj = null;

        /// <summary>
        /// This prefix is joined directly with the panel names, so it must end with whatever
        /// separator the bundle paths need.
        /// </summary>
        public static string AbPath = "";
        public static string PackgePath = "";

        public static SearchType SearchType = SearchType.None;

        public static PediaSearchPanel ShowPediaSearchPanel(Transform parent = null, string content = null)
        {
            // Unity's == treats a destroyed object as null, so a destroyed panel is instantiated
            // again on the next call.
            if (pediaSearchPanelObj == null)
            {
                pediaSearchPanelObj = GetGameObjectByName(PediaSearchPanelName);
                if (pediaSearchPanelObj == null)
                {
                    Debug.LogError("No PediaSearchPanel Asset");
                    // Callers get null when the bundle or prefab is missing, so they must check
                    // the result.
                    return null;
                }
            }
            PediaSearchPanel search = pediaSearchPanelObj.GetComponent<PediaSearchPanel>();
            if (search == null)
            {
                search = pediaSearchPanelObj.AddComponent<PediaSearchPanel>();
            }

            if (parent != null)
            {
                search.transform.parent = parent;
            }

            search.transform.localPosition = Vector3.zero;
            search.gameObject.SetActive(true);

            return search;
        }

        public static PediaSearchResultPanel ShowPediaSearchResultPanel(Transform parent = null, string content = null)
        {
            if (pediaSearchResultPanelObj == null)
            {
                pediaSearchResultPanelObj = GetGameObjectByName(PediaSearchResultPanelName);
                if (pediaSearchResultPanelObj == null)
                {
                    Debug.LogError("No PediaSearchResultPanel Asset");
                    return null;
                }
            }
            PediaSearchResultPanel search = pediaSearchResultPanelObj.GetComponent<PediaSearchResultPanel>();
            if (search == null)
            {
                search = pediaSearchResultPanelObj.AddComponent<PediaSearchResultPanel>();
            }

            // This runs before any reparenting, so the panel is placed last among its current
            // parent's children.
            search.gameObject.transform.SetAsLastSibling();

            if (parent != null)
            {
                pediaSearchResultPanelObj.transform.parent = parent;
            }

            pediaSearchResultPanelObj.transform.localPosition = Vector3.zero;
            pediaSearchResultPanelObj.SetActive(true);

            return search;
        }

        #region 框架辅助方法
        static GameObject GetGameObjectByName(string pName)
        {
            // AssetBundleLoader caches the loaded asset, so only the first call reads the bundle
            // file, and each call after that makes a fresh instance from the cached asset. The as
            // cast yields null when the asset is not a GameObject.
            GameObject go = UnityEngine.Object.Instantiate(AssetBundleLoader.Load<UnityEngine.Object>(AbPath + pName)) as GameObject;

            if (go == null)
            {
                return null;
            }

            Transform trans = go.transform;

            return go;
        }

        #endregion
    }
}
