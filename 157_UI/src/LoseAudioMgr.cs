/*
 * Plays the lose sound when the object starts active. Start swaps in any replacement clips from
 * ReplacedAssetsConfig keyed by each AudioSource's name, mutes the word-success source, plays the
 * lose source and stops it three seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using WorldSearch.UI;
public class LoseAudioMgr : MonoBehaviour {
    public AudioSource loseAudio;
    public AudioSource WordSucessAudio;
    void Start () {

        if (gameObject.activeInHierarchy)
        {
            foreach (var item in ReplacedAssetsConfig.ReplaceAudioDic)
            {
                if ((string)item.Key == loseAudio.name)
                {
                    loseAudio.clip = Download.Instance().GetObj((string)item.Value) as AudioClip;
                }
            }
            foreach (var item in ReplacedAssetsConfig.ReplaceAudioDic)
            {
                if ((string)item.Key == WordSucessAudio.name)
                {
                    WordSucessAudio.clip = Download.Instance().GetObj((string)item.Value) as AudioClip;
                }
            }
            WordSucessAudio.mute = true;
            loseAudio.Play();
            // Invoke finds the method by its name string, so renaming StopAudio would leave the
            // sound playing.
            Invoke("StopAudio", 3);
        }
    }
    void StopAudio()
    {
        loseAudio.Stop();
    }
	
}
