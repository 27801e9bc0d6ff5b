/*
 * Swaps the main screen's sprites and title text for replacement assets when the view starts.
 * Start first fetches a fixed set of Image and Text components. It walks the shared
 * ReplacedAssetsConfig.ReplaceTextureDic once, compares each key with each image's tag, and on a
 * match turns the object from Download.Instance().GetObj into a full-size sprite. It then reads
 * TxtConfig.json under the path from InitBasePath and copies the value of one labelled row into
 * the title.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WorldSearch.UI;

/// <summary>
/// ReplaceTextureDic must be filled before Start runs; if it is empty, every image keeps the sprite
/// it already has.
/// </summary>
public class RepalceTexture1 : ViewBase
{
    /// <summary>
    /// Not looked up by path like the other images, so it must be assigned before Start. It is
    /// matched by the fixed key "DicImage", not by its tag.
    /// </summary>
    public Image DicImage;
    protected override void Start()
    {
        // The title Text is a child of MainTitle, whose own Image is fetched again below as
        // exitButton.
        Text mainTitle = GetUIComponent<Text>("MainTitle/Title");
        Image mainBackground = GetUIComponent<Image>("MainBackground");
        // Button1 to Button12 under the scroll view content are each held in their own variable,
        // so each can be compared separately inside the loop.
        Image playButton = GetUIComponent<Image>("ScrollView/Viewport/Content/Button1");
        Image playButton1 = GetUIComponent<Image>("ScrollView/Viewport/Content/Button2");
        Image playButton2 = GetUIComponent<Image>("ScrollView/Viewport/Content/Button3");
        Image playButton3 = GetUIComponent<Image>("ScrollView/Viewport/Content/Button4");
        Image playButton4 = GetUIComponent<Image>("ScrollView/Viewport/Content/Button5");
        Image playButton5 = GetUIComponent<Image>("ScrollView/Viewport/Content/Button6");
        Image playButton6 = GetUIComponent<Image>("ScrollView/Viewport/Content/Button7");
        Image playButton7 = GetUIComponent<Image>("ScrollView/Viewport/Content/Button8");
        Image playButton8 = GetUIComponent<Image>("ScrollView/Viewport/Content/Button9");
        Image playButton9 = GetUIComponent<Image>("ScrollView/Viewport/Content/Button10");
        Image playButton10 = GetUIComponent<Image>("ScrollView/Viewport/Content/Button11");
        Image playButton11 = GetUIComponent<Image>("ScrollView/Viewport/Content/Button12");
        Image exitButton = GetUIComponent<Image>("MainTitle");
        // Each entry maps a key to an asset name that GetObj resolves, and both are cast from
        // JsonData to string. Matching is by Unity tag, so two images that share a tag both get
        // the texture, and an image whose tag matches no key stays unchanged.
        foreach (KeyValuePair<JsonData, JsonData> mainTxture in ReplacedAssetsConfig.ReplaceTextureDic)
        {
            // These are separate ifs, not else-if chains, so one key can update several images in
            // the same pass.
            if ((string)mainTxture.Key == mainBackground.tag)
            {
                // GetObj is called again for every match, so the asset is fetched once per image
                // that shares the key.
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                // The rect covers the whole texture and the pivot (0,0) is the bottom-left corner;
                // for a 512x256 texture the rect is (0,0,512,256).
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                mainBackground.sprite = sp;
            }
            if ((string)mainTxture.Key == playButton.tag)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                playButton.sprite = sp;
            }
            if ((string)mainTxture.Key == playButton1.tag)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                playButton1.sprite = sp;
            }
            if ((string)mainTxture.Key == playButton2.tag)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                playButton2.sprite = sp;
            }
            if ((string)mainTxture.Key == playButton3.tag)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                playButton3.sprite = sp;
            }
            if ((string)mainTxture.Key == playButton4.tag)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                playButton4.sprite = sp;
            }
            if ((string)mainTxture.Key == playButton5.tag)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                playButton5.sprite = sp;
            }
            if ((string)mainTxture.Key == playButton6.tag)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                playButton6.sprite = sp;
            }
            if ((string)mainTxture.Key == playButton7.tag)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                playButton7.sprite = sp;
            }
            if ((string)mainTxture.Key == playButton8.tag)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                playButton8.sprite = sp;
            }
            if ((string)mainTxture.Key == playButton9.tag)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                playButton9.sprite = sp;
            }
            if ((string)mainTxture.Key == playButton10.tag)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                playButton10.sprite = sp;
            }
            if ((string)mainTxture.Key == playButton11.tag)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                playButton11.sprite = sp;
            }
            // MainTitle is the parent of the title text, so this replaces the image behind the
            // title and not a separate button object.
            if ((string)mainTxture.Key == exitButton.tag)
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                exitButton.sprite = sp;
            }

            // Compared with a literal and not a tag, so DicImage is replaced whatever its tag is.
            if ((string)mainTxture.Key == "DicImage")
            {
                Texture2D texture = Download.Instance().GetObj((string)mainTxture.Value) as Texture2D;
                Sprite sp2 = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                DicImage.sprite = sp2;
            }
        }
        // The text file is read from under the base path InitBasePath returns; for a base of X the
        // file is X/Config/TxtConfig.json.
        string txtPath = Download.Instance().InitBasePath();
        string jsonPath = txtPath + "/Config/TxtConfig.json";
        JsonData jsonObj = JsonData.ReadFromFile(jsonPath);
        // Txts is an array of rows, and each row is read as [label, value]; only index 0 and index
        // 1 are used.
        for (int i = 0; i < jsonObj["Txts"].Count; i++)
        {
            // The loop does not stop on a match, so if several rows carry this label the last one
            // wins; if none does, the title keeps its current text.
            if (jsonObj["Txts"][i][0].ToString() == "主界面标题名称")
                mainTitle.text = jsonObj["Txts"][i][1].ToString();
        }
    }
}
