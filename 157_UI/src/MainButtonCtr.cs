/*
 * Builds the theme menu: Start reads WordConfig.json, takes the first Count names of
 * ThemeMsg.UseNameList into the static Dict, labels and shows one button per name, and makes the
 * Dictionary button load scene 5.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;


public class MainButtonCtr : MonoBehaviour {

    List<string> LDIcs = new List<string>();
    public Button Dictionary;
    public static string[] Dict;
    public static JsonData tempJD;
    public Button[] mainBtns;//存放主题按钮
    public GameObject Content;
    void Start()
    {
        string basePath = Download.Instance().InitBasePath();
        string filePath = basePath + "/Config/WordConfig.json";
        tempJD = JsonData.ReadFromFile(filePath);
        int tempInt = int.Parse(tempJD["GameSetting"][0]["Count"].ToString());
        // mainBtns must have at least Count entries, otherwise the label loop below indexes past
        // its end.
        for (int i = 0; i < tempInt; i++)
        {
            LDIcs.Add((string)tempJD["ThemeMsg"]["UseNameList"][i]);
        }
        Dict = LDIcs.ToArray();
        for (int i = 0; i < Dict.Length; i++)
        {
            mainBtns[i].GetComponentInChildren<Text>().text = Dict[i];   
            mainBtns[i].gameObject.SetActive(true);
        }
        // The scroll content grows by 65 units for each theme beyond five, e.g. 8 themes give a
        // height of 323 + 3 × 65 = 518.
        if (tempInt > 5)
        {
            Content.GetComponent<RectTransform>().sizeDelta = new Vector2(0,323+(tempInt-5)* 65);
        }
        #region 设置按键功能添加事件   
        Dictionary.onClick.AddListener(() => SceneManager.LoadScene(5));
        #endregion
    }
}
