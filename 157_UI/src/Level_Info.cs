/*
 * Holds word-search level state that persists across scenes. Awake loads WordConfig.json and
 * TxtConfig.json from the download base path and keeps the object alive. SetDict fills the static
 * findList and GR for one level of the theme named by oDname. SelectAnotherLevel plays the
 * replaced click sound, advances ConstInfo.index and loads scene 3. A UseNameList entry must be
 * assigned to the static oDname before SetDict runs, otherwise SetDict leaves findList empty and
 * num unchanged.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using WorldSearch.UI;

public class Level_Info :MonoBehaviour {
    public static string ODict;
    public GameObject NextLevelBtn;
    /// <summary>
    /// 播放主界面按钮点击播放音效
    /// </summary>
    public AudioClip tempAudio;
    public static string oDname = null;

    /// <summary>
    /// 格子名称列表
    /// </summary>
    public static List<string> findList = new List<string>();

    public static string GR;

    private JsonData tempJD;
    private JsonData tempTxt;
    private int LevelCount;
    public static int smallLevel;

    public static int num;

    public static Level_Info instance;

    /// <summary>
    /// 按钮点击按钮，加载下一关卡
    /// </summary>
    public void SelectAnotherLevel()
    {
        //播放按钮声音
        foreach (var item in ReplacedAssetsConfig.ReplaceAudioDic)
        {
            // A replacement clip is played only when its key equals the name of ButtonClick's
            // btnClick; with no match no sound plays.
            if ((string)item.Key == ButtonClick.Instance().btnClick.name)
            {
                ButtonClick.Instance().PlayAudio(Download.Instance().GetObj((string)item.Value) as AudioClip);
            }
        }

        Time.timeScale = 1;

        // Advances ConstInfo.index one step at a time until it equals GM.cur, but by at most
        // smallLevel steps; e.g. index 2, GM.cur 4 and smallLevel 5 stop at 4, while smallLevel 1
        // stops at 3.
        for (int i = 0; i < (smallLevel); i++)
        {
            if (ConstInfo.index == GM.cur)
            {
                break;
            }
            ConstInfo.index++;
        }

        // SetDict sets num to the index plus one, and that value is copied to ConstInfo before
        // scene 3 loads.
        SetDict(ConstInfo.index);
        Debug.Log(num + "num");
        ConstInfo.num = num;
        SceneManager.LoadScene(3);
    }


    public  void SetDict(int sl)
    {
        
        GR = "";
        findList.Clear();
        if (oDname == null)
        {
        }
        else
        {
            // smallLevel takes the LevelCountList entry of the theme whose name equals oDname,
            // scanning Count entries; if none matches, it keeps its previous value.
            for (int i = 0; i < (int)tempJD["GameSetting"][0]["Count"]; i++)
            {
                if (tempJD["ThemeMsg"]["UseNameList"][i].ToString() == oDname)
                {
                    smallLevel = (int)tempJD["ThemeMsg"]["LevelCountList"][i];
                }
            }
            //判断该路径是否存在是否可以进入编辑器,如果可以则添加所有格子
            if (tempJD["GameSetting"][0]["EnterEditer"].ToString() == "true")
            {
                // Up to twelve UseNameList entries are scanned here, regardless of Count.
                for (int i = 0; i < 12 && i < tempJD["ThemeMsg"]["UseNameList"].Count; i++)
                {
                    if (tempJD["ThemeMsg"]["UseNameList"][i].ToString() == oDname)
                    {
                        // Theme keys are one-based, so a match at index 0 reads the Theme1 object.
                        string gridName = "Theme" + (i + 1);  //格子字典的名称

                        #region 找到并获取题目中选中的格子进行游戏
                        // sl indexes the theme's Word array, so it must be below that array's
                        // length; the entry is a comma-separated list whose empty items are
                        // skipped.
                        string st = tempJD[gridName]["Word"][sl].ToString();
                        //转换json文本变为字符串数组
                        string[] textarry = st.Split(','); ;
                        foreach (string item in textarry)
                        {
                            if (!string.IsNullOrEmpty(item))
                            {
                                Debug.Log(item);
                                findList.Add(item);
                            }
                        }
                        #endregion


                        for (int n = 0; n < tempTxt["Txts"].Count; n++)
                        {
                            // The TxtConfig row whose first element equals this theme's
                            // DisturbNameList entry supplies its second element. Spaces act as
                            // separators and the non-empty pieces are joined into GR with no
                            // delimiter, e.g. "ab cd,ef" gives "abcdef".
                            if (tempTxt["Txts"][n][0].ToString() == tempJD["ThemeMsg"]["DisturbNameList"][i].ToString())
                            {
                                string tempStg = "";
                                tempStg = tempTxt["Txts"][n][1].ToString().Replace(" ", ",");
                                string[] tempJ = tempStg.ToString().Split(',');
                                foreach (string item in tempJ)
                                {
                                    if (!string.IsNullOrEmpty(item))
                                    {
                                        GR += item;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // num is one-based: level 0 gives 1.
            num = sl + 1;
        }
    }
    /// <summary>
    /// Awake是在对象创建时初始化自身状态，会在所有脚本的Start函数之前调用
    /// </summary>
    void Awake()
    {
        // Keeps this object and its static instance alive when SelectAnotherLevel loads scene 3.
        DontDestroyOnLoad(this);
        instance = this;
        string basePath = Download.Instance().InitBasePath();
        string filePath = basePath + "/Config/WordConfig.json";
        string txtPath = basePath + "/Config/TxtConfig.json";
        tempTxt = JsonData.ReadFromFile(txtPath);
        // Both configs are read once here; SetDict expects tempJD to hold GameSetting and ThemeMsg
        // and tempTxt to hold Txts.
        tempJD = JsonData.ReadFromFile(filePath);
    }
    void Start () {

    }

}
