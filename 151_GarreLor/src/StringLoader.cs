/*
 * Fetches a file as text with a web request in a coroutine and passes it to the callback inside
 * StringLoaderData. It follows ResLoader's flow: LoadResource, the coroutine, ResLoaderFinish,
 * then ExecuteDelegate.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace GarreLor
{
    internal class StringLoaderData : ResLoaderData
    {
        public string text;

        public override object Get()
        {
            return text;
        }
    }

    internal class StringLoader : ResLoader
    { 
        protected string m_Text;
        WWW www;
        public override LoaderResType GetResType()
        {
            return LoaderResType.Text;
        }

        public StringLoader()
        {
            resLoaderData = new StringLoaderData();
        }

        /// <summary>
        /// The base copies m_data, which stays null in this class, so only text carries the result.
        /// Empty text counts as a failure too: a zero-length file gives text "" and errorMsg
        /// "m_Text is null".
        /// </summary>
        protected override void GetLoaderData()
        {
            base.GetLoaderData();
            StringLoaderData stringLoaderData = resLoaderData as StringLoaderData;
            if (stringLoaderData != null)
            {
                stringLoaderData.text = m_Text;
                if (string.IsNullOrEmpty(m_Text))
                {
                    stringLoaderData.errorMsg = "m_Text is null";
                }
            }
        }

        public override void LoadResource(string path, DelegateLoadFinished dgLoadFinished)
        {
            SetDelegate(path, dgLoadFinished);
            CoroutineMgr.StartCoroutine(AyscLoaderString(path, ResLoaderFinish));
        }

        IEnumerator AyscLoaderString(string path, System.Action stringLoaderFinish)
        {
            try
            {
                m_ubr = VLUnityWebRequest.Get(path);
            }
            catch
            {
                Debug.LogError("load: " + path + " error");
                if (stringLoaderFinish != null)
                {
                    stringLoaderFinish();
                }
                yield break;
            }
            // No error check follows the send; a failed request is detected only through null or
            // empty text in GetLoaderData.
            yield return m_ubr.Send();
            if (m_ubr.downloadHandler != null)
            {
                m_Text = m_ubr.downloadHandler.text;
            }           
            if (stringLoaderFinish != null)
            {
                stringLoaderFinish();
            }
        }
    }
}
