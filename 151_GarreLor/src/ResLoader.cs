/*
 * A caller passes a path and a callback to LoadResource, and a coroutine fetches the file as bytes
 * with a web request. On completion ResLoaderFinish calls ExecuteDelegate, which runs
 * GetLoaderData to copy loaded fields into resLoaderData and then invokes the callback with it.
 * Subclasses swap resLoaderData for a richer type in their constructors and override the fetch,
 * GetLoaderData and progress reporting. ResLoaderData carries bytes, the path and an error
 * message, and Get returns whatever its type holds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace GarreLor
{
    public class ResLoaderData
    {
        public byte[] data;
        public virtual object Get()
        {
            return data;
        }
        /// <summary>
        /// The default returns an empty Scene; only a subclass that holds a scene returns a real
        /// one.
        /// </summary>
        public virtual UnityEngine.SceneManagement.Scene GetScene()
        {
            return new UnityEngine.SceneManagement.Scene();
        }
        /// <summary>
        /// Stays empty unless a loader sets it, so an empty string means no failure was recorded.
        /// </summary>
        public string errorMsg = "";
        public string filePath = string.Empty;
    }
    internal class ResLoader : IResLoader
    {
        /// <summary>
        /// Replaced in subclass constructors, which run after this one, so the subclass instance is
        /// the one that gets filled and passed to the callback.
        /// </summary>
        protected ResLoaderData resLoaderData;
        protected DelegateLoadFinished delegateLoadFinished;

        protected byte[] m_data;
        protected UnityEngine.Networking.UnityWebRequest m_ubr;
        WWW www;
        public ResLoader()
        {
            resLoaderData = new ResLoaderData();
        }

        /// <summary>
        /// Checks www first, then the web request; before any request exists the value is 0.
        /// </summary>
        public virtual float GetLoaderProgress()
        {
            if (www != null)
            {
                return www.progress;
            }
            else if (m_ubr != null)
            {
                return m_ubr.downloadProgress;
            }
            return 0;
        }

        public virtual LoaderResType GetResType()
        {
            return LoaderResType.None;
        }
        /// <summary>
        /// Runs before a load starts, so the path is in the result even when the load fails early.
        /// </summary>
        protected void SetDelegate(string filePath, DelegateLoadFinished dgLoadFinished)
        {
            delegateLoadFinished = dgLoadFinished;
            if (resLoaderData != null)
            {
                resLoaderData.filePath = filePath;
            }
        }

        public virtual void LoadResource(string path,DelegateLoadFinished dgLoadFinished)
        {
            SetDelegate(path, dgLoadFinished);
            CoroutineMgr.StartCoroutine(AsycByteLoader(path, ResLoaderFinish));
        }
       
        /// <summary>
        /// Request creation failures are caught, and a failed send sets errorMsg; on success bytes
        /// come from whatever the handler holds.
        /// </summary>
        protected IEnumerator AsycByteLoader(string path, System.Action byteLoderFinish)
        {
            try
            {
                m_ubr = VLUnityWebRequest.Get(path);
            }
            catch
            {
                Debug.LogError("load: " + path + " error");
                if (byteLoderFinish != null)
                {
                    byteLoderFinish();
                }
                yield break;
            }
            yield return m_ubr.Send();
            if (!string.IsNullOrEmpty(m_ubr.error))
            {
                Debug.LogError("load: " + path + " error: " + m_ubr.error);
                m_data = null;
                if (resLoaderData != null)
                {
                    resLoaderData.errorMsg = m_ubr.error;
                }
            }
            else
            {
                DownloadHandlerBuffer dhb = (DownloadHandlerBuffer)m_ubr.downloadHandler;
                m_data = dhb.data;
            }

            if (byteLoderFinish != null)
            {
                byteLoderFinish();
            }
        }



        /// <summary>
        /// Copies m_data even when it is null, so after a failed download the callback receives
        /// data as null.
        /// </summary>
        protected virtual void GetLoaderData()
        {
            if (resLoaderData != null)
            {             
                resLoaderData.data = m_data;                             
            }
        }
        protected virtual void ResLoaderFinish()
        {
            ExecuteDelegate();
        }

        protected virtual void ExecuteDelegate()
        {
            GetLoaderData();
            if (delegateLoadFinished != null)
                delegateLoadFinished(resLoaderData);
        }
    }
}
