/*
 * Loads a prefab synchronously with Resources.Load and calls back before LoadResource returns. The
 * prefab is stored in TABLoaderData<GameObject>, so Get and Assset yield the GameObject.
 * SingleUnitySceneABLoaderData is a result type that reports a stored Scene through GetScene.
 */
using UnityEngine;

namespace GarreLor
{
    internal class UnityGameObjectPrefabLoader : ResLoader
    {
        protected GameObject m_go;
        public UnityGameObjectPrefabLoader()
        {
            resLoaderData = new TABLoaderData<GameObject>();
        }
        public override LoaderResType GetResType()
        {
            return LoaderResType.Prefab;
        }
        protected override void GetLoaderData()
        {
            base.GetLoaderData();
            TABLoaderData<GameObject> tabLoaderData = resLoaderData as TABLoaderData<GameObject>;
            if (tabLoaderData != null)
            {
                tabLoaderData.t = m_go;
                if (m_go == null)
                {
                    resLoaderData.errorMsg = "m_go is null";
                }
            }
        }

        public override void LoadResource(string path, DelegateLoadFinished dgLoadFinished)
        {
            SetDelegate(path, dgLoadFinished);
            string loadPath;
            // Resources.Load takes paths without an extension: "UI/Panel.prefab" becomes
            // "UI/Panel", and a path with no dot is used as is.
            int lastDotIndex = path.LastIndexOf(".");
            if (lastDotIndex >= 0)
            {
                loadPath = path.Remove(lastDotIndex);
            }
            else
            {
                loadPath = path;
            }
            // Null if no GameObject exists at that path, which GetLoaderData turns into "m_go is
            // null".
            GameObject go = Resources.Load< GameObject>(loadPath);
            m_go = go;
            ResLoaderFinish();
        }
    }

    internal class SingleUnitySceneABLoaderData : ABLoaderData
    {
        public UnityEngine.SceneManagement.Scene go;
        public UnityEngine.SceneManagement.Scene Assset
        {
            get { return go; }
        }
        /// <summary>
        /// Overrides the base, which returns an empty Scene, with whatever Scene is stored in go.
        /// </summary>
        public override UnityEngine.SceneManagement.Scene GetScene()
        {
            return go;
        }
    }
}
