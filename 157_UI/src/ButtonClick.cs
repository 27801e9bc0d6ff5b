/*
 * Plays a clip on the AudioSource of the same object and cuts playback off after two seconds.
 * PlayAudio starts an idle source and turns on the timer that Update advances. If PlayAudio is
 * called again within two seconds, it stops the source and StartAudio restarts it 0.05 seconds
 * later. Instance returns whichever component ran Awake last.
 */
using UnityEngine;

public class ButtonClick : MonoBehaviour
{
    public AudioSource btnClick;
    public AudioSource WordSuccess;//成功和错误音乐

    private static ButtonClick instance;

    public static ButtonClick Instance()
    {
        return instance;
    }

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this.gameObject);
        // Replaces any Inspector value with the AudioSource on this object.
        btnClick = GetComponent<AudioSource>();
    }

    //持续播放2秒
    private bool isOn = false; // 判断是否开始计时
    private float PlayTime = 0f; // 初始化计时变量为0

    public void PlayAudio(AudioClip clip)
    {
        // The clip is swapped before the playing check, so the delayed restart plays the new clip.
        btnClick.clip = clip;
        if (btnClick.isPlaying == false)
        {
            btnClick.Play();
            isOn = true;
        }
        else if (btnClick.isPlaying && PlayTime < 2)
        {
            btnClick.Stop();
            // Turning the timer off lets Update zero PlayTime, so the restarted clip gets a full
            // two seconds.
            isOn = false;
            Invoke("StartAudio", 0.05f);
        }
    }

    private void Update()
    {
        if (isOn == true)
        {
            PlayTime += Time.deltaTime;
            if (PlayTime >= 2)
            {
                Debug.Log(PlayTime);
                btnClick.Stop();
                isOn = false;
                PlayTime = 0;
            }
        }
        else
        {
            isOn = false;
            PlayTime = 0;
        }
    }

    private void StartAudio()
    {
        btnClick.Play();
        isOn = true;
    }
}
