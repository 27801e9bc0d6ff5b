using System.Collections;
using UnityEngine;

namespace GarreLor
{
    internal class TextureLoaderData : ResLoaderData
    {
        public Texture2D texture;
        public override object Get()
        {
            return texture;
        }
    }

    internal class TextureLoader : ResLoader
    {
        protected Texture2D m_Texture;
        WWW www;
        public TextureLoader()
        {
            resLoaderData = new TextureLoaderData();
        }

        public override LoaderResType GetResType()
        {
            return LoaderResType.Texture2D;
        }

        /// <summary>
        /// This class's own www is checked first; ResLoader's progress is the fallback.
        /// </summary>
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
            CoroutineMgr.StartCoroutine(AsycLoaderTexture(path, ResLoaderFinish));
        }

        protected IEnumerator AsycLoaderTexture(string path, System.Action textureLoaderFinish)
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
                if (textureLoaderFinish != null)
                {
                    textureLoaderFinish();
                }
                yield break;
            }            
            yield return www;
            try
            {
                // A WWW error is turned into an exception so it takes the same catch path as a
                // decoding failure, leaving m_Texture unset.
                if (!string.IsNullOrEmpty(www.error))
                {
                    throw new System.Exception(www.error);
                }
                if (path.EndsWith(".tga"))
                {
                    m_Texture = TGALoader.LoadTGA(www.bytes);
                }
                else
                {
                    m_Texture = www.texture;
                }
                m_data = www.bytes;
            }
            catch (System.Exception)
            {
                Debug.LogError("load: " + path + " error");
                if (textureLoaderFinish != null)
                {
                    textureLoaderFinish();
                }
                yield break;
            }
            if (textureLoaderFinish != null)
            {
                textureLoaderFinish();
            }
        }
        /// <summary>
        /// Both the texture and the bytes are required; if either is null the result gets an error
        /// message.
        /// </summary>
        protected override void GetLoaderData()
        {
            base.GetLoaderData();
            TextureLoaderData textureLoaderData = resLoaderData as TextureLoaderData;
            if (textureLoaderData != null)
            {
                textureLoaderData.texture = m_Texture;
                textureLoaderData.data = m_data;
                if (m_Texture == null || m_data == null)
                {
                    textureLoaderData.errorMsg = "m_Texture is null";
                }
            }
            
        }


    }
}
