/*
 * Loads an audio clip from a path with a web request in a coroutine and passes it to the load
 * callback inside AudioLoaderData. The clip type comes from the file extension, and the clip is
 * read from the handler when the coroutine resumes. ResLoaderFinish then runs ExecuteDelegate,
 * which copies the clip into the result and marks a missing clip with an error message.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace GarreLor
{
    internal class AudioLoaderData : ResLoaderData
    {
        public AudioClip audioClip;
        public override object Get()
        {
            return audioClip;
        }
    }
    internal class AudioLoader : ResLoader
    {
        AudioClip m_AudioClip;
        WWW www;
        public override LoaderResType GetResType()
        {
            return LoaderResType.AudioClip;
        }

        public AudioLoader()
        {
            resLoaderData = new AudioLoaderData();
        }
        public override void LoadResource(string path, DelegateLoadFinished dgLoadFinished)
        {
            SetDelegate(path, dgLoadFinished);        
            CoroutineMgr.StartCoroutine(AyscLoaderAudioClip(path, ResLoaderFinish));
        }
   
        protected override void ResLoaderFinish()
        {
            AudioClipLoaderFinish();
        }

  

        void AudioClipLoaderFinish()
        {
            ExecuteDelegate();
        }

        /// <summary>
        /// Uses this class's own www when it is set, otherwise ResLoader's progress, which can
        /// report the web request's download progress.
        /// </summary>
        public override float GetLoaderProgress()
        {
            if (www != null)
            {
                return www.progress;
            }
            return base.GetLoaderProgress();
        }

        IEnumerator AyscLoaderAudioClip(string path, System.Action audioLoaderFinish)
        {
            // OGG is the default for any other extension: "music.mp3" is requested as OGGVORBIS,
            // while "Voice.WAV" matches ".wav" after lowercasing.
            AudioType audType = AudioType.OGGVORBIS;
            if (path.ToLower().EndsWith(".ogg"))
            {
                audType = AudioType.OGGVORBIS;
            }
            else if (path.ToLower().EndsWith(".wav"))
            {
                audType = AudioType.WAV;
            }
            try
            {
                m_ubr = VLUnityWebRequest.GetAudioClip(path, audType);
            }
            catch
            {
                Debug.LogError("load: " + path + " error");
                if (audioLoaderFinish != null)
                {
                    audioLoaderFinish();
                }
                yield break;
            }
            // No error check follows the send; a request that yields no clip shows up only as a
            // null clip, which GetLoaderData reports as an error.
            yield return m_ubr.Send();
            DownloadHandlerAudioClip dhAudioClip = (DownloadHandlerAudioClip)m_ubr.downloadHandler;
            if(dhAudioClip != null)
            {
                m_AudioClip = dhAudioClip.audioClip;
            }          
            if (audioLoaderFinish != null)
            {
                audioLoaderFinish();
            }
        }

  

        protected override void GetLoaderData()
        {
            base.GetLoaderData();
            AudioLoaderData auLoaderData = resLoaderData as AudioLoaderData;
            if (auLoaderData != null)
            {
                auLoaderData.audioClip = m_AudioClip;
                if (m_AudioClip == null)
                {
                    auLoaderData.errorMsg = "m_AudioClip is null";
                }
            }
           
        }
    }
}
