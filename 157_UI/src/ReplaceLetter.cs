/*
 * Replaces the wordClick AudioSource's clip at startup with the asset whose ReplaceAudioDic key
 * equals the source's GameObject name; the clip is assigned but not played.
 */
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WorldSearch.UI;
using Newtonsoft.Json;

public class ReplaceLetter : ViewBase
{
    public AudioSource wordClick;


    protected override void Start()
    {
        foreach (var mainTxture in ReplacedAssetsConfig.ReplaceAudioDic)
        {
            if ((string)mainTxture.Key == wordClick.name)
            {
                AudioClip ac= Download.Instance().GetObj((string)mainTxture.Value) as AudioClip;
                wordClick.clip=ac;
            }

        }
    }

}
