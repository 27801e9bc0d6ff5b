/*
 * Runs the loading screen: it applies a replacement background sprite if one is configured, then
 * fills a progress bar by one percent per frame and loads scene 2 once the bar is full.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using WorldSearch.UI;

class StartGame : MonoBehaviour
{
    float num = 0;
    public Image BG;
    public Image Ldbg;
    public Text Progress;
    void Start()
    {
        foreach (var item in ReplacedAssetsConfig.ReplaceTextureDic)
        {
            if ((String)item.Key == BG.name)
            {
                Texture2D temp_texture = Download.Instance().GetObj((String)item.Value) as Texture2D;
                Sprite sprite = Sprite.Create(temp_texture, new Rect(0, 0, temp_texture.width, temp_texture.height), new Vector2(0, 0));
                BG.sprite = sprite;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        //控制加载条制作过渡动画
        num += 1;//1-100  用于进度条的过渡
        // Progress counts frames, not seconds: after 100 frames num is 100, fillAmount reaches 1
        // and the text reads "100%".
        Ldbg.fillAmount = num / 100f;
        Progress.text = num + "%";
        if (Ldbg.fillAmount >= 1)
        {
            SceneManager.LoadScene(2);//加载选关场景
        }
    }
}
