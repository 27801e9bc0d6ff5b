/*
 * Wraps one instantiated chapter row of a mark panel. The constructor looks up the row's child
 * button, progress images, label and connector bar once. UpdateProgress then fills the progress
 * bar from the playback time. MarkPlayBar sorts rows with CompareTo, gives each row its duration
 * through SetPlayTime and its label through SetTime, and handles both the row click and
 * onPlayComplete. A row covers the span from playTimeNode minus its duration up to playTimeNode,
 * all in milliseconds.
 */
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MarkContent : IComparable<MarkContent>
{
    public GameObject gameObject { get; private set; }
    public RectTransform rectTransform { get; private set; }
    public Button playBtn { get; private set; }
    public Image playProgressBackground { get; private set; }
    public Image playProgressFill { get; private set; }
    public Text nodeName { get; private set; }
    public Image connectBar { get; private set; }
    public UnityAction onPlayComplete;

    public long playTimeNode { get; private set; }

    /// <summary>
    /// MarkPlayBar sets this to the gap since the previous row's time, or to playTimeNode itself
    /// for the first row.
    /// </summary>
    long _playTime; //播放该节点所需时间

    /// <summary>
    /// MarkPlayBar reads this to tell whether a row has been made current by a click or by
    /// completion.
    /// </summary>
    bool _isOn;
    public bool isOn
    {
        get
        {
            return _isOn;
        }
        set
        {
            _isOn = value;
            if (_isOn)
            {
            }
            else
            {
            }
        }
    }

    string _realName;

    public MarkContent(GameObject go, string name, long playTimeNode, UnityAction<MarkContent> selectOneContent)
    {
        gameObject = go;
        rectTransform = go.GetComponent<RectTransform>();
        playBtn = go.transform.Find("PlayBtn").GetComponent<Button>();
        playProgressBackground = go.transform.Find("PlayProgress").GetComponent<Image>();
        playProgressFill = go.transform.Find("PlayProgress").Find("Fill").GetComponent<Image>();
        nodeName = go.transform.Find("PlayProgress").Find("Text").GetComponent<Text>();
        _realName = name;
        connectBar = go.transform.Find("ConnectBar").GetComponent<Image>();
        this.playTimeNode = playTimeNode;
        // The bar is emptied before the row goes to the callback, so a row that is clicked again
        // restarts its fill from zero.
        playBtn.onClick.AddListener(() =>
        {
            if (selectOneContent != null)
            {
                playProgressFill.rectTransform.sizeDelta = new Vector2(0, playProgressFill.rectTransform.sizeDelta.y);
                selectOneContent.Invoke(this);
            }
        });
    }

    /// <summary>
    /// 设置播放该MarkContent所需时间
    /// </summary>
    /// <param name="time"></param>
    public void SetPlayTime(long time)
    {
        _playTime = time;
    }

    /// <summary>
    /// 更新播放进度
    /// </summary>
    /// <param name="currentTime"></param>
    public void UpdateProgress(float currentTime)
    {
        // Example: playTimeNode 30000 and _playTime 10000 give a span of 20000 to 30000; at 25000
        // the last branch sets the fill to half the background width.
        if (currentTime < playTimeNode - _playTime)
        {
            //未播放
            playProgressFill.rectTransform.sizeDelta = new Vector2(0, playProgressFill.rectTransform.sizeDelta.y);
        }
        else if (currentTime > playTimeNode)
        {
            //播放完毕
            if (onPlayComplete != null)
            {
                // This fires on every call once time passes the row's end, not just once;
                // MarkPlayBar's handler moves the current row on when a next row exists, so later
                // updates go there.
                onPlayComplete.Invoke();
            }
            playProgressFill.rectTransform.sizeDelta = playProgressBackground.rectTransform.sizeDelta;
        }
        else
        {
            float scale = (float)(currentTime - (playTimeNode - _playTime)) / _playTime;
            playProgressFill.rectTransform.sizeDelta = new Vector2(playProgressBackground.rectTransform.sizeDelta.x * scale, playProgressFill.rectTransform.sizeDelta.y);
        }
    }

    /// <summary>
    /// 设置节点名字
    /// </summary>
    /// <param name="time"></param>
    public void SetTime(int time)
    {
        // The label shows the name with a whole-second count, e.g. "Intro(17)"; MarkPlayBar passes
        // the seconds elapsed since the previous row.
        nodeName.text = string.Format("{0}({1})", _realName, time.ToString());
    }

    /// <summary>
    /// 判断两个MarkContent是否相等
    /// </summary>
    /// <param name="markContent"></param>
    /// <returns></returns>
    public bool IsEqual(MarkContent markContent)
    {
        // Matches a row with the same playTimeNode, or the same Text component instance;
        // PlayNextContent uses it to find the current row's index.
        if (this.playTimeNode == markContent.playTimeNode || this.nodeName == markContent.nodeName)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sorts ascending by playTimeNode, so List.Sort puts the earliest row first; rows with equal
    /// times compare as 0, and their order after the unstable sort is not fixed.
    /// </summary>
    public int CompareTo(MarkContent other)
    {
        if (this.playTimeNode > other.playTimeNode)
            return 1;
        else if (this.playTimeNode == other.playTimeNode)
            return 0;
        else
            return -1;
    }
}
