/*
 * Reskins the level-failed panel when it starts. Start fetches the panel background, the title,
 * menu and restart button images, and their child Text labels. It walks ReplaceTextureDic once and
 * replaces any image whose GameObject name equals a key with a full-size sprite built from
 * Download.Instance().GetObj. It then reads TxtConfig.json and copies three labelled values into
 * the title and button texts.
 */
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WorldSearch.UI;



public class ReplaceTexture2L : ViewBase
{
    protected override void Start()
    {
        Text titleText = GetUIComponent<Text>("LevelFailedBackground/LFTitle/Text");
        Text menuText = GetUIComponent<Text>("LevelFailedBackground/LFMenuButton/Text");
        Text restartText = GetUIComponent<Text>("LevelFailedBackground/LFRestartButton/Text");
        Image backgroundTexture = GetUIComponent<Image>("LevelFailedBackground");
        Image menuButton = GetUIComponent<Image>("LevelFailedBackground/LFMenuButton");
        Image restartButton = GetUIComponent<Image>("LevelFailedBackground/LFRestartButton");
        Image titleTexture = GetUIComponent<Image>("LevelFailedBackground/LFTitle");
        // Every key is tested against all four images on its own, so a key equal to two object
        // names reskins both; an empty dictionary leaves every current sprite in place.
        foreach (var mainTxture in ReplacedAssetsConfig.ReplaceTextureDic)
        {
            if ((string)mainTxture.Key == backgroundTexture.name)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                // Pivot (0,0) is the bottom-left corner and the rect covers the whole texture; a
                // 300x120 texture gives Rect(0,0,300,120).
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                backgroundTexture.sprite = sp;
            }
            if ((string)mainTxture.Key == menuButton.name)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                menuButton.sprite = sp;
            }
            if ((string)mainTxture.Key == restartButton.name)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                restartButton.sprite = sp;
            }
            if ((string)mainTxture.Key == titleTexture.name)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                titleTexture.sprite = sp;
            }
        }

        // The config path is built as in the other views: the InitBasePath result followed by
        // /Config/TxtConfig.json.
        string txtPath = Download.Instance().InitBasePath();
        string jsonPath = txtPath + "/Config/TxtConfig.json";
        JsonData jsonObj = JsonData.ReadFromFile(jsonPath);
        // Each row is [label, value] and all three labels are checked on every row. A label that
        // appears twice ends with its last row's value, and a missing label leaves that text as it
        // was.
        for (int i = 0; i < jsonObj["Txts"].Count; i++)
        {
            if (jsonObj["Txts"][i][0].ToString() == "游戏失败界面标题名称")
            {
                titleText.text = jsonObj["Txts"][i][1].ToString();
            }
            if (jsonObj["Txts"][i][0].ToString() == "游戏失败界面返回主界面按钮名称")
            {
                menuText.text = jsonObj["Txts"][i][1].ToString();
            }
            if (jsonObj["Txts"][i][0].ToString() == "游戏失败界面重新开始按钮名称")
            {
                restartText.text = jsonObj["Txts"][i][1].ToString();
            }
        }
    }
}
