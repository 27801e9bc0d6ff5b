/*
 * SwitchPlayer lets the app keep running in the background and starts an asynchronous load of
 * "MediaScene" for picture, video and roam media; any other media type loads nothing. Awake and
 * OnApplicationQuit are empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using OBMENEX;

namespace PanoramaFactory
{
    public class BootLoader : MonoBehaviour
    {
        private static bool bInit;

        private void Awake()
        {
        }

        private void OnApplicationQuit()
        {
        }

        private void SwitchPlayer(MediaInfo mediaInfo)
        {
            Application.runInBackground = true;
            switch(mediaInfo.mediaType)
            {
                case MEDIA_TYPE.PICTURE:
                        SceneManager.LoadSceneAsync("MediaScene");
                        break;
                case MEDIA_TYPE.VIDEO:
                case MEDIA_TYPE.ROAM:
                        SceneManager.LoadSceneAsync("MediaScene");
                        break;
            }
        }


    }
}
