/*
 * Plays the win sound when its object starts. Both AudioSources first take replacement clips from
 * the shared audio table, matched by their GameObject names. The word-success source is then
 * unmuted, and the success source plays for three seconds.
 */
using System;
using LitJson;
using UnityEngine;
using WorldSearch.UI;

public class WinAudioMgr : MonoBehaviour
{
    public AudioSource successAudio;
    public AudioSource WordSucessAudio;

    private void Start()
    {
        //总进度完成时所需音频
        if (gameObject.activeInHierarchy)
        {
            foreach (var item in ReplacedAssetsConfig.ReplaceAudioDic)
            {
                if ((String)item.Key == successAudio.name)
                {
                    successAudio.clip = Download.Instance().GetObj((String)item.Value) as AudioClip;
                }
            }

            foreach (var item in ReplacedAssetsConfig.ReplaceAudioDic)
            {
                if ((String)item.Key == WordSucessAudio.name)
                {
                    WordSucessAudio.clip = Download.Instance().GetObj((String)item.Value) as AudioClip;
                }
            }
            
            //文字通关音频
            WordSucessAudio.mute = false;
            // StopAudio is called by name through Invoke, so renaming that method silently removes
            // the cut-off.
            successAudio.Play();
            //延时关闭音频
            Invoke("StopAudio", 3);
          }

       
    }

    //停止音频
    private void StopAudio()
    {

        successAudio.Stop();
    }
}
