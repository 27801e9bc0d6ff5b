/*
 * On start, replaces dictionary-screen images with preloaded textures. ReplaceTextureDic supplies
 * one texture per key: DicTitle, DicBackground, TranslateBackground and DicType, and the DicType
 * texture goes to every DicTypes image. It then reads TxtConfig.json under the package path and
 * sets the DicName title from the Txts entry whose first element equals a fixed label. The
 * textures must already be in the Download cache when this runs.
 */
using LitJson;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using WorldSearch.UI;

public class ReplaceDic : MonoBehaviour
{
    
    public UnityEngine.UI.Image DicTitle;//顶部图片
    public UnityEngine.UI.Image[] DicTypes;//单词背景图片
    public UnityEngine.UI.Image DicBackground;//字典背景
    public UnityEngine.UI.Image TranslateBackground;//翻译背景
    //title
    public UnityEngine.UI.Text DicName;

    private void Start()
    {

        foreach (var item in ReplacedAssetsConfig.ReplaceTextureDic)
        {
            if ((string)item.Key == "DicTitle")
            {
                // GetObj returns null for an unloaded Guid, and the width read below then throws.
                Texture2D speakIcon = Download.Instance().GetObj((string)item.Value) as Texture2D;
                // The rect covers the whole texture, and the (0,0) pivot is its bottom-left
                // corner.
                Sprite s = Sprite.Create(speakIcon, new Rect(0, 0, speakIcon.width, speakIcon.height), new Vector2(0, 0));
                DicTitle.sprite = s;
            }
            if ((string)item.Key == "DicBackground")
            {
                Texture2D speakIcon = Download.Instance().GetObj((string)item.Value) as Texture2D;
                Sprite s = Sprite.Create(speakIcon, new Rect(0, 0, speakIcon.width, speakIcon.height), new Vector2(0, 0));
                DicBackground.sprite = s;
            }
            if ((string)item.Key == "TranslateBackground")
            {
                Texture2D speakIcon = Download.Instance().GetObj((string)item.Value) as Texture2D;
                Sprite s = Sprite.Create(speakIcon, new Rect(0, 0, speakIcon.width, speakIcon.height), new Vector2(0, 0));
                TranslateBackground.sprite = s;
            }
            if ((string)item.Key == "DicType")
            {
                Texture2D speakIcon = Download.Instance().GetObj((string)item.Value) as Texture2D;
                // One sprite is shared by every word background.
                Sprite s = Sprite.Create(speakIcon, new Rect(0, 0, speakIcon.width, speakIcon.height), new Vector2(0, 0));
                for (int k = 0; k < DicTypes.Length; k++)
                {
                    DicTypes[k].sprite = s;
                }
            }
        }
    
        string path = Download.Instance().InitBasePath();       
       // An empty base path leaves "/Config/TxtConfig.json".
       string TxtPath = path + "/Config/TxtConfig.json";
        JsonData TxtJsonData = JsonData.ReadFromFile(TxtPath);

        // Each Txts entry is read as a pair: a label first, then the display text. If several
        // entries match, the last one wins.
        for (int i = 0; i < TxtJsonData["Txts"].Count; i++)
        {
            if (TxtJsonData["Txts"][i][0].ToString() == "字典界面标题名称")
            {
                DicName.text = TxtJsonData["Txts"][i][1].ToString();
            }
        }

    }

}
