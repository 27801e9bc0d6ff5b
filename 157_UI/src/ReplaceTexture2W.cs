/*
 * Reskins the level-complete panel when it starts. Start fetches the panel background, its
 * next-level, menu and restart button images, and their child Text labels. It replaces each image
 * whose GameObject name equals a ReplaceTextureDic key with a full-size sprite built from
 * Download.Instance().GetObj. It then copies three labelled values from TxtConfig.json into the
 * button texts.
 */
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WorldSearch.UI;


public class ReplaceTexture2W : ViewBase
{
    protected override void Start()
    {
        Text nextText = GetUIComponent<Text>("LevelSucessBackground/LSNextLevelButton/Text");
        Text menuText = GetUIComponent<Text>("LevelSucessBackground/LSMenuButton/Text");
        Text restartText = GetUIComponent<Text>("LevelSucessBackground/LSRestartButton/Text");
        Image backgroundTexture = GetUIComponent<Image>("LevelSucessBackground");
        Image nextButton = GetUIComponent<Image>("LevelSucessBackground/LSNextLevelButton");
        Image menuButton = GetUIComponent<Image>("LevelSucessBackground/LSMenuButton");
        Image restartTexture = GetUIComponent<Image>("LevelSucessBackground/LSRestartButton");
        // Keys are compared with GameObject names, so a config key has to match each object's name
        // exactly as spelled in the scene, including LevelSucessBackground.
        foreach (var mainTxture in ReplacedAssetsConfig.ReplaceTextureDic)
        {
            if ((string)mainTxture.Key == backgroundTexture.name)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                // The rect covers the full texture and the pivot (0,0) is the bottom-left corner;
                // a 640x360 texture gives Rect(0,0,640,360).
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                backgroundTexture.sprite = sp;
            }
            if ((string)mainTxture.Key == nextButton.name)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                nextButton.sprite = sp;
            }
            if ((string)mainTxture.Key == menuButton.name)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                menuButton.sprite = sp;
            }
            if ((string)mainTxture.Key == restartTexture.name)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                restartTexture.sprite = sp;
            }

        }

        string txtPath = Download.Instance().InitBasePath();
        string jsonPath = txtPath + "/Config/TxtConfig.json";
        JsonData jsonObj = JsonData.ReadFromFile(jsonPath);
        // Each row is read as [label, value] and all three labels are checked on every row. A
        // repeated label ends with its last row's value, and a missing label leaves that button's
        // text unchanged.
        for (int i = 0; i < jsonObj["Txts"].Count; i++)
        {
            if (jsonObj["Txts"][i][0].ToString() == "单个游戏通关界面下一关按钮名称")
            {
                nextText.text = jsonObj["Txts"][i][1].ToString();
            }
            if (jsonObj["Txts"][i][0].ToString() == "单个游戏通关界面返回主界面按钮名称")
            {
                menuText.text = jsonObj["Txts"][i][1].ToString();
            }
            if (jsonObj["Txts"][i][0].ToString() == "单个游戏通关界面重新开始按钮名称")
            {
                restartText.text = jsonObj["Txts"][i][1].ToString();
            }
        }
    }
}
