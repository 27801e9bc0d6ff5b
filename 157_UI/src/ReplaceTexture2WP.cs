/*
 * Skins the level-complete panel from external configuration when it starts. It swaps the sprites
 * on four images using the shared texture replacement table, then sets three labels from a text
 * config file. Images are matched by their GameObject name, and each replacement asset is fetched
 * from Download using the config value. Labels are matched against fixed keys in the "Txts" array,
 * and any label with no match keeps the text the scene gave it.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;
using WorldSearch.UI;

public class ReplaceTexture2WP : ViewBase
{
    protected override void Start()
    {
        var titleText = GetUIComponent<Text>("LevelUpBackground/LUTitle/Text");
        var menuButtonText = GetUIComponent<Text>("LevelUpBackground/LUMenuButton/Text");
        var restartButtonText = GetUIComponent<Text>("LevelUpBackground/LURestartButton/Text");

        var backgroundImage = GetUIComponent<Image>("LevelUpBackground");
        var menuButtonImage = GetUIComponent<Image>("LevelUpBackground/LUMenuButton");
        var restartButtonImage = GetUIComponent<Image>("LevelUpBackground/LURestartButton");
        var titleImage = GetUIComponent<Image>("LevelUpBackground/LUTitle");

        // Every entry is checked against all four images, so entries apply in dictionary order and
        // a later entry with the same key replaces the sprite set by an earlier one; an empty
        // table leaves every scene sprite as it is.
        foreach (var item in ReplacedAssetsConfig.ReplaceTextureDic)
        {
            if ((String)item.Key == backgroundImage.name)
            {
                Texture2D temp_texture = Download.Instance().GetObj((String)item.Value) as Texture2D;
                // The rect spans the whole texture and the pivot (0,0) is the bottom-left corner,
                // so a 512x256 texture gives a 512x256 sprite.
                Sprite sprite = Sprite.Create(temp_texture, new Rect(0, 0, temp_texture.width, temp_texture.height), new Vector2(0, 0));
                backgroundImage.sprite = sprite;
            }

            if ((String)item.Key == menuButtonImage.name)
            {
                Texture2D temp_texture = Download.Instance().GetObj((String)item.Value) as Texture2D;
                Sprite sprite = Sprite.Create(temp_texture, new Rect(0, 0, temp_texture.width, temp_texture.height), new Vector2(0, 0));
                menuButtonImage.sprite = sprite;
            }

            if ((String)item.Key == restartButtonImage.name)
            {
                Texture2D temp_texture = Download.Instance().GetObj((String)item.Value) as Texture2D;
                Sprite sprite = Sprite.Create(temp_texture, new Rect(0, 0, temp_texture.width, temp_texture.height), new Vector2(0, 0));
                restartButtonImage.sprite = sprite;
            }

            if ((String)item.Key == titleImage.name)
            {
                Texture2D temp_texture = Download.Instance().GetObj((String)item.Value) as Texture2D;
                Sprite sprite = Sprite.Create(temp_texture, new Rect(0, 0, temp_texture.width, temp_texture.height), new Vector2(0, 0));
                titleImage.sprite = sprite;
            }
        }

        String basePath = Download.Instance().InitBasePath();
        String JsonPath = basePath + "/Config/TxtConfig.json";

        var jsonData = JsonData.ReadFromFile(JsonPath);
        // Each entry of "Txts" is read as a pair: element 0 is the label key and element 1 is the
        // text shown.
        for (var i = 0; i < jsonData["Txts"].Count; i++)
        {
            if (jsonData["Txts"][i][0].ToString() == "游戏通关界面标题名称")
            {
                titleText.text = jsonData["Txts"][i][1].ToString();
            }  
            if(jsonData["Txts"][i][0].ToString() == "游戏通关界面返回主界面按钮名称")
            {
                menuButtonText.text = jsonData["Txts"][i][1].ToString();
            }  
            if(jsonData["Txts"][i][0].ToString() == "游戏通关界面重新开始按钮名称")
            {
                restartButtonText.text = jsonData["Txts"][i][1].ToString();
            }
        }
        
    }
}
