/*
 * Loads the player's word dictionaries and publishes them through shared static collections. Start
 * first clears all 36 lists, AllDics, DicName and dicNum. It then calls Post.GetMsg with the game
 * and user ids. On status 200 the callback reads the JSON field store_value as ';'-separated
 * records of the form name:word,word. The words of record i go into AllList[i], and that list is
 * stored in AllDics under the name. Finally the names are copied into ConstInfo.DicName for
 * Dictionary's pages.
 */
using quadalia.Main;
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

public class GetMsg:MonoBehaviour
{
    //存储所有词条的二维列表

    public static List<List<string>> AllList = new List<List<string>>
    {
        ConstInfo.OneDic,//存储第1个词库
        ConstInfo.TwoDic,//存储第2个词库
        ConstInfo.ThreeDic,//存储第3个词库
        ConstInfo.FourDic,//存储第4个词库
        ConstInfo.FiveDic,//存储第5个词库
        ConstInfo.SixDic,//存储第6个词库
        ConstInfo.SevenDic,//存储第7个词库
        ConstInfo.EightDic,//存储第8个词库
        ConstInfo.NineDic,//存储第9个词库
        ConstInfo.TenDic,//存储第10个词库
        ConstInfo.ElevenDic,//存储第11个词库
        ConstInfo.TwelveDic,//存储第12个词库
        ConstInfo.ThirteenDic,//存储第13个词库
        ConstInfo.FourteenDic,//存储第14个词库
        ConstInfo.FifteenDic,//存储第15个词库
        ConstInfo.SixteenDic,//存储第16个词库
        ConstInfo.SeventeenDic,//存储第17个词库
        ConstInfo.EighteenDic,//存储第18个词库
        ConstInfo.NineteenDic,//存储第19个词库
        ConstInfo.TwentyDic,//存储第20个词库
        ConstInfo.TweOneDic,//存储第21个词库
        ConstInfo.TweTwoDic,//存储第22个词库
        ConstInfo.TweThreeDic,//存储第23个词库
        ConstInfo.TweFourDic,//存储第24个词库
        ConstInfo.TweFiveDic,//存储第25个词库
        ConstInfo.TweSixDic,//存储第26个词库
        ConstInfo.TweSevenDic,//存储第27个词库
        ConstInfo.TweEightDic,//存储第28个词库
        ConstInfo.TweNineDic,//存储第29个词库
        ConstInfo.ThirtyDic,//存储第30个词库
        ConstInfo.ThiOneDic,//存储第31个词库
        ConstInfo.ThiTwoDic,//存储第32个词库
        ConstInfo.ThiThreeDic,//存储第33个词库
        ConstInfo.ThiFourDic,//存储第34个词库
        ConstInfo.ThiFiveDic,//存储第35个词库
        ConstInfo.ThiSixDic,//存储第36个词库
    };

    //存储所有词库的字典  key是词库名   value是词条

    public static Dictionary<string, List<string>> AllDics = new Dictionary<string, List<string>>();

    private List<string> B = new List<string>();

    private List<string> n = new List<string>();

    private List<string> tempInt = new List<string>();

    /// <summary>
    /// 初始化
    /// </summary>
    private void Start()
    {
        // Cleared in place, not replaced, so ConstInfo, AllList and AllDics keep sharing the same
        // list objects.
        foreach (List<string> item in AllList)
        {
            item.Clear();
        }
        AllDics.Clear();
        ConstInfo.DicName.Clear();       //词典名称赋值为空
        ConstInfo.dicNum = 0;            //词库数量赋值为0

        Post.GetMsg(EbGameSdk.Instance.GetEbArgs().GameId, EbGameSdk.Instance.GetEbArgs().EbUserId, (bol, str, ints) =>
        {
            // Any other status skips parsing, leaving AllDics empty, so the name loop below adds
            // nothing.
            if (ints == 200)
            {
                JsonData ms = JsonMapper.ToObject(str);
                string power = ms["store_value"].ToString();
                Debug.Log(power);
                // For example, "Fruit:apple,pear;Pets:cat" splits into "Fruit:apple,pear" and
                // "Pets:cat".
                string[] strs = power.Split(';');
                for (int i = 0; i < strs.Length; i++)
                {
                    // Both separators are used, so "Fruit:apple,pear" becomes Fruit, apple, pear.
                    // A name that contains ':' or ',' would be split as well.
                    string[] pieceArray = strs[i].Split(':',',');
                    List<string> pieces = new List<string>(pieceArray);
                    for (int f = 0; f < pieces.Count; f++)
                    {
                        // Empty pieces from ",," or a trailing comma are dropped.
                        if (string.IsNullOrEmpty(pieces[f]))
                        {
                            continue;
                        }
                        else
                        {
                            // Piece 0 is the dictionary name, not a word.
                            if (f == 0)
                            {
                                continue;
                            }
                            else
                            {
                                // Record i writes to AllList[i], so a non-empty record at position
                                // 36 or later would index past the 36 lists.
                                AllList[i].Add(pieces[f]);
                            }
                        }
                    }
                    // Empty records, such as the one after a trailing ';', get no entry.
                    if (!string.IsNullOrEmpty(strs[i]))
                    {
                         // Dictionary.Add throws if the same name appears twice.
                         AllDics.Add(pieces[0], AllList[i]);
                    }
                }
            }

            foreach (string key in AllDics.Keys)
            {
                ConstInfo.DicName.Add(key);                                        //词库名称
                // Ends equal to the number of names.
                ConstInfo.dicNum = ConstInfo.DicName.Count;                        //词库数量
            }
        });       
    }
}
