/*
 * Provides two IResLoader implementations. ProjectResLoader finds shaders with Shader.Find and
 * loads other assets by name from the project's Resources folders. AssetBundleResLoader loads
 * every asset by name from the one AssetBundle it was given. In both, a name that does not resolve
 * gives null.
 */
using UnityEngine;

namespace VoxelTerrainCore
{
    // 本体资源读取类
    internal class ProjectResLoader : IResLoader
    {
        public Shader FindShader(string shaderName)
        {
            return Shader.Find(shaderName);
        }

        public GameObject LoadPrefab(string prefabName)
        {
            return Resources.Load<GameObject>(prefabName);
        }

        public Texture LoadTexture(string textureName)
        {
            return Resources.Load<Texture>(textureName);
        }

        public Material LoadMaterial(string name)
        {
            return Resources.Load<Material>(name);
        }

        public Mesh LoadMesh(string name)
        {
            return Resources.Load<Mesh>(name);
        }

        public void Destroy()
        { 

        }

    }

    /// <summary>
    /// 由AssetBundle加载的资源
    /// </summary>
    public class AssetBundleResLoader : IResLoader
    {
        private AssetBundle assetBundle;

        //构造
        public AssetBundleResLoader(AssetBundle assetBundle)
        {
            this.assetBundle = assetBundle;
        }
        public Shader FindShader(string shaderName)
        {
            return assetBundle.LoadAsset<Shader>(shaderName);
        }

        public GameObject LoadPrefab(string prefabName)
        {
            return assetBundle.LoadAsset<GameObject>(prefabName);
        }

        public Texture LoadTexture(string textureName)
        {
            return assetBundle.LoadAsset<Texture>(textureName);
        }

        public Material LoadMaterial(string name)
        {
            return assetBundle.LoadAsset<Material>(name);
        }

        public Mesh LoadMesh(string name)
        {
            return assetBundle.LoadAsset<Mesh>(name);
        }

        public void Destroy()
        {
            // Unload(false) frees the bundle but keeps the assets already loaded from it, so they
            // stay usable after Destroy.
            assetBundle.Unload(false);
        }

    }
}
