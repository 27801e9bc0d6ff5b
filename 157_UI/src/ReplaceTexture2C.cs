/*
 * Applies replacement audio, images and button labels to the in-game screen. Awake compares
 * ReplaceAudioDic keys with the AudioSource's GameObject name and starts playback right away.
 * Start then compares ReplaceTextureDic keys with image object names, builds full-size sprites
 * from Download.Instance().GetObj, and fills the word and pause button labels from TxtConfig.json.
 */
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WorldSearch.UI;


public class ReplaceTexture2C : ViewBase
{
    public AudioSource AS;

    /// <summary>
    /// Unity calls Awake before Start, so the replacement clip starts playing before any sprite is
    /// swapped. Each matching key assigns the clip and calls Play again.
    /// </summary>
    private void Awake()
    {
        foreach (var mainTxture in ReplacedAssetsConfig.ReplaceAudioDic)
        {
            if ((string)mainTxture.Key == AS.name)
            {
                AudioClip ac = Download.Instance().GetObj((string)mainTxture.Value) as AudioClip;
                AS.clip = ac;
                AS.Play();
            }

        }
    }

    protected override void Start()
    {
        // Each label is the child named Text under its button, so a button's text and its image
        // come from the same object.
        Text wordText = GetUIComponent<Text>("WordButton/Text");
        Text pauseText = GetUIComponent<Text>("PauseButton/Text");
        Image gameTexture = GetUIComponent<Image>("GameBackground");
        Image wordButtonTexture = GetUIComponent<Image>("WordButton");
        Image pauseButtonTexture = GetUIComponent<Image>("PauseButton");
        Image wordBackgroundTexture = GetUIComponent<Image>("WordBackground");
        Image gridTxture = GetUIComponent<Image>("GridSprite");

        foreach (var mainTxture in ReplacedAssetsConfig.ReplaceTextureDic)
        {
            // Matching here uses the GameObject name and not the tag used on the main screen, so
            // renaming an object in the scene stops its replacement.
            if ((string)mainTxture.Key == gameTexture.name)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                // The sprite spans the full texture with a bottom-left pivot; a 256x64 texture
                // gives Rect(0,0,256,64).
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                gameTexture.sprite = sp;
            }
            if ((string)mainTxture.Key == wordButtonTexture.name)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Debug.Log(texture);
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                wordButtonTexture.sprite = sp;
            }
            if ((string)mainTxture.Key == pauseButtonTexture.name)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                pauseButtonTexture.sprite = sp;
            }
            if ((string)mainTxture.Key == wordBackgroundTexture.name)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                wordBackgroundTexture.sprite = sp;
            }
        }

        string txtPath = Download.Instance().InitBasePath();
        string jsonPath = txtPath + "/Config/TxtConfig.json";
        JsonData jsonObj = JsonData.ReadFromFile(jsonPath);
        // Both labels are checked on every row, so one pass can fill either label or both. A label
        // missing from the file leaves that button's text unchanged, and a repeated label ends
        // with the value from its last row.
        for (int i = 0; i < jsonObj["Txts"].Count; i++)
        {
            if (jsonObj["Txts"][i][0].ToString() == "查看单词按钮名称")
            {
                wordText.text = jsonObj["Txts"][i][1].ToString();
            }
            if (jsonObj["Txts"][i][0].ToString() == "暂停按钮名称")
            {
                pauseText.text = jsonObj["Txts"][i][1].ToString();
            }
        }
    }
}
