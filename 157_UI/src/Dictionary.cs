/*
 * Shows the loaded word dictionaries as 12 theme buttons per page, across up to three pages chosen
 * by toggles. Each page method clears all 12 slots. It then fills slot i from ConstInfo.DicName at
 * an offset of 0, 12 or 24, but only when that name exists and its list in GetMsg.AllDics is
 * non-empty. A filled slot shows the word count and becomes clickable. Clicking a slot runs
 * ShowWords, which finds the list by the button's label, passes it to newGM, writes the words into
 * Word and shows lk. Update reveals the page toggles once there are more than 12 or more than 24
 * names.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class Dictionary :MonoBehaviour
{
    public GameObject lk;
    public Button BackToMain;//返回主页按钮
    public Button[] Themes;//12个主题按钮
    public Toggle PageOne;//第一页
    public Toggle PageTwo;//第二页
    public Toggle PageThree;//第三页


    private List<string> tempStr = new List<string>();//用于截取


    //存储当前点击的词典名称
    public static string ClickName;//全局变量，用于存储选中词典名称

    public Text Word;


    public GM newGM;

    private void Awake()
    {
        // The loop needs Themes to hold at least 12 buttons. Child 0 is the name label and child 1
        // is the count badge, and "?" marks an empty slot.
        for (int i = 0; i < 12; i++)
        {
            Themes[i].transform.GetChild(0).GetComponent<Text>().text = "?";
            Themes[i].transform.GetChild(1).gameObject.SetActive(false);
            Themes[i].transform.GetChild(1).GetComponent<Text>().text = "";
        }
    }

    private void Start()
    {
        newGM = new GM();

        // Loads the scene at build index 2.
        BackToMain.onClick.AddListener(() => SceneManager.LoadScene(2));//返回主页按钮

        //加载前12个词库
        pageOne(true);
        // Click listeners are attached here to every button, once each; the pages only refill
        // them, and empty slots stay disabled.
        for (int i = 0; i < Themes.Length; i++)
        {
            Themes[i].onClick.AddListener(ShowWords);
        }
        // Each handler acts only when its toggle reports true, so a toggle turning off changes
        // nothing.
        PageOne.onValueChanged.AddListener(pageOne);//第一页
        PageTwo.onValueChanged.AddListener(pageTwo);//第二页
        PageThree.onValueChanged.AddListener(pageThree);//第三页
        
    }

    private void Update()
    {
        // Toggles are only ever switched on here. For example, 13 names reveal pages one and two,
        // and 25 names also reveal page three.
        if (ConstInfo.DicName.Count > 12)
        {
            PageOne.gameObject.SetActive(true);
            PageTwo.gameObject.SetActive(true);
        }

        if (ConstInfo.DicName.Count > 24)
        {
            PageOne.gameObject.SetActive(true);
            PageTwo.gameObject.SetActive(true);
            PageThree.gameObject.SetActive(true);
        }
    }

    private void ShowWords()
    {
        // Cleared first, because words are appended line by line below.
        Word.text = "";

        Debug.Log(ClickName);
        // The clicked button is taken as the EventSystem's selected object, and its label text is
        // used as the dictionary name.
        GameObject TemClickGameobject = EventSystem.current.currentSelectedGameObject;
        ClickName = TemClickGameobject.transform.GetChild(0).GetComponent<Text>().text;

        // Keys are unique, so at most one entry matches.
        foreach (var keys in GetMsg.AllDics)
        {
            if (keys.Key == ClickName)
            {
                newGM.ChangeWords(keys.Value);
                foreach (var item in keys.Value)
                {
                    Debug.Log(item);
                    // One word per line in the Word text.
                    Word.text += item + "\n";
                }
            }
        }
        // Shown even when nothing matched, in which case Word stays empty.
        lk.SetActive(true);
    }

    private void pageOne(bool bol)
    {
        if(bol)
        {

            for (int i = 0; i < 12; i++)
            {
                Themes[i].transform.GetChild(0).GetComponent<Text>().text = "?";
                Themes[i].transform.GetChild(1).gameObject.SetActive(false);
                Themes[i].transform.GetChild(1).GetComponent<Text>().text = "";
                Themes[i].interactable = false;

                if (Themes[i].transform.GetChild(0).GetComponent<Text>().text == "?")
                {

                    // Slot i is filled only if name index i exists. With 5 names, slots 0 to 4
                    // fill and slots 5 to 11 stay "?" and disabled.
                    if (ConstInfo.DicName.Count >= i + 1)
                    {
                        // The indexer needs the name to be a key of AllDics, which holds because
                        // GetMsg builds DicName from those keys.
                        if (GetMsg.AllDics[ConstInfo.DicName[i]].Count != 0)
                        {
                            Themes[i].transform.GetChild(0).GetComponent<Text>().text = ConstInfo.DicName[i];
                            Themes[i].transform.GetChild(1).gameObject.SetActive(true);
                            Themes[i].transform.GetChild(1).GetComponent<Text>().text = GetMsg.AllDics[ConstInfo.DicName[i]].Count.ToString();
                            Themes[i].interactable = true;
                        }
                    }
                }

            }
        }
    }
    private void pageTwo(bool bol)
    {
        if (bol)
        {
            for (int i = 0; i < 12; i++)
            {
                Themes[i].transform.GetChild(0).GetComponent<Text>().text = "?";
                Themes[i].transform.GetChild(1).gameObject.SetActive(false);
                Themes[i].transform.GetChild(1).GetComponent<Text>().text = "";
                Themes[i].interactable = false;
                if (Themes[i].transform.GetChild(0).GetComponent<Text>().text == "?")
                {
                    // Page two shows names 12 to 23. With 15 names, slots 0 to 2 show names 12, 13
                    // and 14.
                    if (ConstInfo.DicName.Count >= i + 13)
                    {
                        if (GetMsg.AllDics[ConstInfo.DicName[i + 12]].Count != 0)
                        {
                            Themes[i].transform.GetChild(0).GetComponent<Text>().text = ConstInfo.DicName[i + 12];
                            Themes[i].transform.GetChild(1).gameObject.SetActive(true);
                            Themes[i].transform.GetChild(1).GetComponent<Text>().text = GetMsg.AllDics[ConstInfo.DicName[i + 12]].Count.ToString();
                            Themes[i].interactable = true;
                        }
                    }

                }
            }
        }
    }

    private void pageThree(bool bol)
    {
        if (bol)
        {
            for (int i = 0; i < 12; i++)
            {
                Themes[i].transform.GetChild(0).GetComponent<Text>().text = "?";
                Themes[i].transform.GetChild(1).gameObject.SetActive(false);
                Themes[i].transform.GetChild(1).GetComponent<Text>().text = "";
                Themes[i].interactable = false;
                if (Themes[i].transform.GetChild(0).GetComponent<Text>().text == "?")
                {
                    // Page three shows names 24 to 35, the last index that the 36 lists in GetMsg
                    // can supply.
                    if (ConstInfo.DicName.Count >= i + 25)
                    {
                        if (GetMsg.AllDics[ConstInfo.DicName[i + 24]].Count != 0)
                        {
                            Themes[i].transform.GetChild(0).GetComponent<Text>().text = ConstInfo.DicName[i + 24];
                            Themes[i].transform.GetChild(1).gameObject.SetActive(true);
                            Themes[i].transform.GetChild(1).GetComponent<Text>().text = GetMsg.AllDics[ConstInfo.DicName[i + 24]].Count.ToString();
                            Themes[i].interactable = true;
                        }
                    }
                }
            }
        }
    }
}
