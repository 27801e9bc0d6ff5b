/*
 * Reskins the pause panel when it starts. Start fetches the panel background and its audio, start,
 * back and title images, and replaces each one whose GameObject name equals a ReplaceTextureDic
 * key with a full-size sprite built from Download.Instance().GetObj. It then sets the title text
 * from TxtConfig.json.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using WorldSearch.UI;
internal class ReplaceTexture2P : ViewBase
{
    protected override void Start()
    {
        Text titleText = GetUIComponent<Text>("PauseBackground/PauseTitle/Text");
        Image pauseTexture = GetUIComponent<Image>("PauseBackground");
        Image soundOnTexture = GetUIComponent<Image>("PauseBackground/AudioButton");
        Image continueTexture = GetUIComponent<Image>("PauseBackground/StartButton");
        Image backTexture = GetUIComponent<Image>("PauseBackground/BackButton");
        Image titleTexture = GetUIComponent<Image>("PauseBackground/PauseTitle");

        // Each of the five images is compared with every key separately, so one key equal to two
        // object names reskins both images in a single pass.
        foreach (var mainTxture in ReplacedAssetsConfig.ReplaceTextureDic)
        {
            if ((string)mainTxture.Key == pauseTexture.name)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                // The rect spans the whole texture with its pivot at the bottom-left; a 400x400
                // texture gives Rect(0,0,400,400).
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                pauseTexture.sprite = sp;
            }
            if ((string)mainTxture.Key == soundOnTexture.name)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                soundOnTexture.sprite = sp;
            }
            if ((string)mainTxture.Key == continueTexture.name)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                continueTexture.sprite = sp;
            }
            if ((string)mainTxture.Key == backTexture.name)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                backTexture.sprite = sp;
            }
            if ((string)mainTxture.Key == titleTexture.name)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                titleTexture.sprite = sp;
            }
        }

        // The path is built as in the other views: the InitBasePath result followed by
        // /Config/TxtConfig.json.
        string txtPath = Download.Instance().InitBasePath();
        string jsonPath = txtPath + "/Config/TxtConfig.json";
        JsonData jsonObj = JsonData.ReadFromFile(jsonPath);
        for (int i = 0; i < jsonObj["Txts"].Count; i++)
        {
            // This is the same label string ReplaceTexture2C uses for its pause button text, so
            // the pause title and the pause button show the same configured value.
            if (jsonObj["Txts"][i][0].ToString() == "暂停按钮名称")
                titleText.text = jsonObj["Txts"][i][1].ToString();
        }
    }
}
