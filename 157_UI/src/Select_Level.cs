/*
 * Handles a level button press by recording the level named by the button's child Text and
 * registering that level in the shared level tables if it is new. It then plays any replacement
 * click sound and loads scene 3.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WorldSearch.UI;

public class Select_Level : MonoBehaviour
{
    public Text Tips;
    public void ChooseLevel()
    {
        // Level_Info is updated before the limit check, so it keeps the new name even when the
        // tips path returns early.
        Level_Info.oDname = gameObject.GetComponentInChildren<Text>().text;//选关名字
        Level_Info.instance.SetDict(ConstInfo.index);
        if (!GetMsg.AllDics.ContainsKey(gameObject.GetComponentInChildren<Text>().text))
        {
            //游戏关卡最多36个
            if (ConstInfo.dicNum >= 36)
            {
                //此处有弹框
                Tips.gameObject.SetActive(true);
                Invoke("StopTips", 3);
                return;
            }

            Debug.Log(ConstInfo.dicNum);
            // The new level takes the next unused entry of AllList, so with dicNum at 2 it gets
            // AllList[2] and dicNum becomes 3.
            GetMsg.AllDics.Add(gameObject.GetComponentInChildren<Text>().text, GetMsg.AllList[ConstInfo.dicNum]);//当前选择关卡的文字列表
            ConstInfo.DicName.Add(gameObject.GetComponentInChildren<Text>().text);//用于记录是第几个内容
            ConstInfo.dicNum++;
        }

        foreach (var item in ReplacedAssetsConfig.ReplaceAudioDic)
        {
            Debug.Log(ButtonClick.Instance().btnClick.name);
            if ((string)item.Key == ButtonClick.Instance().btnClick.name)
            {
                ButtonClick.Instance().PlayAudio(Download.Instance().GetObj((String)item.Value) as AudioClip);
            }
        }
      
        SceneManager.LoadScene(3);//加载关卡一
    }

    void StopTips()
    { 
        Tips.gameObject.SetActive(false);
    }
}
