/*
 * Builds and drives one collapsible chapter panel for a video. LoadMarkPanel instantiates the
 * panel prefab from Resources and caches its parts. LoadMarkContent instantiates a row prefab per
 * chapter into the masked container. Rows are kept sorted by time, and every add recomputes each
 * row's duration, label, connector and sibling order, then resizes the panel. One row is current:
 * UpdateProgress feeds playback time to it, a row click makes it current and calls the jump
 * callback with its time, and a completed row hands over to the next. LoadMarkPanel must run
 * before the other members that use the components it finds.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MarkPlayBar
{
    private const string _markPanelPath = "Obtaro/Prefabs/MarkPanel";

    private const string _markContentPath = "Obtaro/Prefabs/MarkContent";

    private GameObject _markPanel;
    private RectTransform _markPanelRect;
    private List<MarkContent> markContents;
    /// <summary>
    /// SortMarkContent sets this to the first row; afterwards only PlayOneMarkContent and
    /// PlayNextContent change it.
    /// </summary>
    private MarkContent _currentMarkContent;

    /// <summary>
    /// 当前正在播放的Mark节点
    /// </summary>
    public MarkContent CurrentMarkContent
    {
        get { return _currentMarkContent; }
    }

    /// <summary>
    /// 小视窗显示的图像
    /// </summary>
    private RawImage _rawImage;

    /// <summary>
    /// 小视窗
    /// </summary>
    private RectTransform _smallVideoBackground;

    /// <summary>
    /// 打点容器
    /// </summary>
    private RectTransform _markContainer;

    /// <summary>
    /// 面板背景
    /// </summary>
    private RectTransform _background;

    /// <summary>
    /// 视频名字
    /// </summary>
    private Text _videoName;

    /// <summary>
    /// 下拉按钮
    /// </summary>
    private Button _dropDownBtn;

    /// <summary>
    /// True while rows are shown; the panel starts expanded and each dropdown click flips this.
    /// </summary>
    private bool _isDisplayContent;

    /// <summary>
    /// 调整播放位置回调
    /// </summary>
    private UnityAction<long> _jump2VideoTargetTimeNode;

    /// <summary>
    /// 打点面板父节点
    /// </summary>
    private RectTransform _parent;

    /// <summary>
    /// 点击下拉框回调
    /// </summary>
    private UnityAction _onClickDropDown;

    public MarkPlayBar()
    {
        _isDisplayContent = true;
        markContents = new List<MarkContent>();
    }

    /// <summary>
    /// 加载打点面板
    /// </summary>
    public void LoadMarkPanel(RectTransform parent)
    {
        _parent = parent;
        _markPanel = UnityEngine.Object.Instantiate(Resources.Load(_markPanelPath), parent) as GameObject;
        _markPanelRect = _markPanel.GetComponent<RectTransform>();
        // Both the small video window and its parent VideoBackground are cached;
        // HideVideoSmallWindow and ShowVideoSmallWindow act on that same parent object.
        _rawImage = _markPanel.transform.Find("VideoBackground").Find("VideoSmallWindow").GetComponent<RawImage>();
        _smallVideoBackground = _markPanel.transform.Find("VideoBackground").GetComponent<RectTransform>();
        _markContainer = _markPanel.transform.Find("Mask").Find("MarkContainer").GetComponent<RectTransform>();
        _background = _markPanel.transform.Find("Background").GetComponent<RectTransform>();
        _videoName = _markPanel.transform.Find("Background").Find("VideoName").GetComponent<Text>();
        _dropDownBtn = _markPanel.transform.Find("Background").Find("Button").GetComponent<Button>();
    }

    /// <summary>
    /// totalTime is ignored, and nothing happens until a row has been added, because the current
    /// row stays null before the first sort.
    /// </summary>
    public void UpdateProgress(long currentTime, long totalTime)
    {
        if (_currentMarkContent != null)
        {
            _currentMarkContent.UpdateProgress(currentTime);
        }
    }

    public void RegisterEvent(UnityAction<long> jump2VideoTargetTimeNode, UnityAction onClickDropDown)
    {
        _jump2VideoTargetTimeNode = new UnityAction<long>(jump2VideoTargetTimeNode);
        _onClickDropDown = new UnityAction(onClickDropDown);
        _dropDownBtn.onClick.AddListener(() =>
        {
            if (_isDisplayContent)
            {
                // Collapsing shrinks the panel to the header height and slides the container up by
                // the summed row height, so the rows move out behind the mask; both tweens take
                // 0.3 seconds.
                _markPanelRect.DOSizeDelta(new Vector2(_markPanelRect.sizeDelta.x, _background.sizeDelta.y), 0.3f);
                _markContainer.DOAnchorPosY(GetTotalHeight(), 0.3f);
                // The callback runs when the tween starts, so a caller that rebuilds layout must
                // keep doing so for the tween's duration.
                _onClickDropDown.Invoke();
                _isDisplayContent = false;

            }
            else
            {
                // Expanding restores header plus rows and brings the container back to 0.
                _markPanelRect.DOSizeDelta(new Vector2(_markPanelRect.sizeDelta.x, GetPanelTotalHeight()), 0.3f);
                _markContainer.DOAnchorPosY(0, 0.3f);
                _onClickDropDown.Invoke();
                _isDisplayContent = true;
            }
        });
    }

    /// <summary>
    /// 初始化视频名字
    /// </summary>
    /// <param name="name"></param>
    public void InitVideoName(string name)
    {
        _videoName.text = name;
    }

    /// <summary>
    /// 重设打点面板的Panel 高度
    /// </summary>
    public void SetMarkPanelHeight()
    {
        _markPanelRect.sizeDelta = new Vector2(_markPanelRect.sizeDelta.x, GetPanelTotalHeight());
    }

    /// <summary>
    /// 获取打点面板的总高度
    /// </summary>

    public float GetPanelTotalHeight()
    {
        // Example: three rows 40 units tall under a 60-unit header give 180.
        return GetTotalHeight() + _background.sizeDelta.y;
    }

    /// <summary>
    /// 添加一个打点
    /// </summary>
    /// <param name="playTimeNode"></param>
    /// <param name="nodeName"></param>
    public void LoadMarkContent(long playTimeNode, string nodeName)
    {
        GameObject contentGo = UnityEngine.Object.Instantiate(Resources.Load(_markContentPath), _markContainer) as GameObject;
        //添加打点内容
        MarkContent markContent = new MarkContent(contentGo, nodeName, playTimeNode, PlayOneMarkContent);
        markContents.Add(markContent);
        // Each add re-sorts the whole list and recomputes every row's duration, label and
        // connector, so rows may be added in any order.
        SortMarkContent();
        markContent.onPlayComplete = PlayNextContent;

        //设置当前打点面板
        SetMarkPanelHeight();
    }

    //隐藏视频
    public void HideVideoSmallWindow()
    {
        // Deactivates the VideoBackground object, the same one that ShowVideoSmallWindow activates
        // again.
        _rawImage.transform.parent.gameObject.SetActive(false);
    }

    //显示视频
    public void ShowVideoSmallWindow(MarkContent markContent)
    {
        _smallVideoBackground.gameObject.SetActive(true);
        _smallVideoBackground.anchoredPosition3D = markContent.rectTransform.anchoredPosition3D;
    }

    /// <summary>
    /// 销毁markContent
    /// </summary>
    public void Destroy()
    {
        markContents.Clear();
        // The rows are children of this panel, so DestroyImmediate removes them along with it; the
        // list is cleared first so no MarkContent stays referenced.
        UnityEngine.Object.DestroyImmediate(_markPanel);
    }

    #region private methods

    float GetTotalHeight()
    {
        // Returns 0 for an empty list, which collapses the panel to its header height.
        if (markContents == null || markContents.Count == 0)
        {
            return 0;
        }
        else
        {
            float height = 0;
            for (int i = 0; i < markContents.Count; i++)
            {
                height += markContents[i].rectTransform.sizeDelta.y;
            }
            return height;
        }
    }

    /// <summary>
    /// 播放下一个打点内容
    /// </summary>
    void PlayNextContent()
    {
        // Unity's overloaded != treats a destroyed GameObject as null, so the code does not
        // advance from a row whose object is gone.
        if (_currentMarkContent != null && _currentMarkContent.gameObject != null)
        {
            // IsEqual also matches rows with the same time, so when times repeat the index is that
            // of the first such row.
            int index = markContents.FindIndex(m => { return m.IsEqual(_currentMarkContent); });
            // On the last row nothing changes, so repeated onPlayComplete calls have no effect;
            // advancing does not call the jump callback, because playback simply continues into
            // the next span.
            if (index + 1 < markContents.Count)
            {
                _currentMarkContent.isOn = false;
                markContents[index + 1].isOn = true;
                _currentMarkContent = markContents[index + 1];
            }
        }
    }

    /// <summary>
    /// 播放某个打点
    /// </summary>
    /// <param name="markContent"></param>
    void PlayOneMarkContent(MarkContent markContent)
    {
        if (_currentMarkContent != null && _currentMarkContent.gameObject != null)
        {
            _currentMarkContent.isOn = false;
        }
        markContent.isOn = true;
        _currentMarkContent = markContent;
        if (_jump2VideoTargetTimeNode != null)
        {
            // Passes the row's playTimeNode in milliseconds; the click listener has already
            // cleared this row's fill.
            _jump2VideoTargetTimeNode.Invoke(markContent.playTimeNode);
        }
    }

    /// <summary>
    /// 排序MarkContent
    /// </summary>
    void SortMarkContent()
    {
        markContents.Sort();

        // Until a click or a completion turns a row on, the earliest row is current; after that
        // the current row only changes through a click or a completion.
        if (_currentMarkContent == null || !_currentMarkContent.isOn)
        {
            _currentMarkContent = markContents[0];
        }

        for (int i = 0; i < markContents.Count; i++)
        {
            // Every row except the last shows its connector bar.
            markContents[i].connectBar.gameObject.SetActive(i < markContents.Count - 1);
            // Keeps the container's child order the same as the sorted order.
            markContents[i].gameObject.transform.SetSiblingIndex(i);
            if (i == 0)
            {
                // The first row spans from time 0, so its duration equals its own time; e.g. 12500
                // ms gives a duration of 12500 and a label of 12.
                markContents[i].SetPlayTime((long)TimeSpan.FromMilliseconds(markContents[i].playTimeNode).TotalMilliseconds);
                markContents[i].SetTime((int)TimeSpan.FromMilliseconds(markContents[i].playTimeNode).TotalSeconds);
            }
            else
            {
                // Later rows get the gap to the previous row; e.g. rows at 12500 and 30000 give
                // 17500 ms.
                markContents[i].SetPlayTime((long)(TimeSpan.FromMilliseconds(markContents[i].playTimeNode).TotalMilliseconds -
                    TimeSpan.FromMilliseconds(markContents[i - 1].playTimeNode).TotalMilliseconds));

                // Label seconds are cut to a whole number after the fractional seconds are
                // subtracted: 30 minus 12.5 gives 17.
                int time = (int)(TimeSpan.FromMilliseconds(markContents[i].playTimeNode).TotalSeconds -
                    TimeSpan.FromMilliseconds(markContents[i - 1].playTimeNode).TotalSeconds);

                markContents[i].SetTime(time);
            }
        }
    }

    #endregion

}
