/*
 * Reads an asset bundle from a local path with WWW and takes every Texture inside it as an array,
 * along with the file's raw bytes. Both reach the callback in TextureListLoaderData through
 * ResLoader's finish flow.
 */
using System.Collections;
using UnityEngine;

namespace GarreLor
{
    internal class TextureListLoaderData : ResLoaderData
    {
        public Texture[] texArray;
        public override object Get()
        {
            return texArray;
        }
    }
    internal class TextureListLoader : ResLoader
    {
        protected Texture[] texArray;
        WWW www;
        public TextureListLoader()
        {
            resLoaderData = new TextureListLoaderData();
        }

        public override LoaderResType GetResType()
        {
            return LoaderResType.TextureList;
        }

        public override float GetLoaderProgress()
        {
            if (www != null)
            {
                return www.progress;
            }
            return base.GetLoaderProgress();
        }

        public override void LoadResource(string path, DelegateLoadFinished dgLoadFinished)
        {
            SetDelegate(path, dgLoadFinished);
            CoroutineMgr.StartCoroutine(AsycLoadTextureList(path, ResLoaderFinish));
        }

        protected IEnumerator AsycLoadTextureList(string path, System.Action textureListLoadFinish)
        {
            string tpPath = path;

            tpPath = "file:///" + path;

            try
            {
                www = new WWW(tpPath);
            }
            catch
            {
                Debug.LogError("load: " + path + " error");
                if (textureListLoadFinish != null)
                {
                    textureListLoadFinish();
                }
                yield break;
            }                 
            yield return www;
            // Any exception here, such as from a null bundle, logs and finishes with texArray
            // null, which GetLoaderData reports as an error.
            try
            {
                AssetBundle ab = www.assetBundle;
                texArray = ab.LoadAllAssets<Texture>();
                m_data = www.bytes;
                // Unload(false) releases the bundle while the loaded textures stay usable.
                ab.Unload(false);
            }
            catch (System.Exception)
            {
                Debug.LogError("load: " + path + " error");
                if (textureListLoadFinish != null)
                {
                    textureListLoadFinish();
                }
                yield break;
            }

            if (textureListLoadFinish != null)
            {
                textureListLoadFinish();
            }
        }
        /// <summary>
        /// Copies the bytes and the texture array; only a null texArray sets errorMsg, whatever the
        /// bytes hold.
        /// </summary>
        protected override void GetLoaderData()
        {
            base.GetLoaderData();
            TextureListLoaderData textureListLoaderData = resLoaderData as TextureListLoaderData;
            textureListLoaderData.data = m_data;
            textureListLoaderData.texArray = texArray;
            if (texArray == null)
            {
                textureListLoaderData.errorMsg = "Texture array is null";
            }
        }
    }
}
