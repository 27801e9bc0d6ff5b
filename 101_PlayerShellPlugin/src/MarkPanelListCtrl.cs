/*
 * MonoBehaviour front end for the chapter panels. Awake builds a MarkPanelListManager over the
 * panel list. LoadMarkContent creates one video's panel and its rows, then makes that panel the
 * target for time updates. A dropdown click starts a short layout rebuild loop.
 */
using System.Collections;
using System.Collections.Generic;
using Tomato;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MarkPanelListCtrl : MonoBehaviour
{
    [SerializeField] RectTransform _markPanelList;

    /// <summary>
    /// 管理各个视频的打点条
    /// </summary>
    MarkPanelListManager _markMgr;

    /// <summary>
    /// 当前正在播放的打点
    /// </summary>
    MarkPlayBar _currentMarkPlay;

    void Awake()
    {
        _markPanelList = transform.Find("").GetComponent<RectTransform>();
        _markMgr = new MarkPanelListManager(_markPanelList);
    }

    /// <summary>
    /// Only the most recently loaded panel receives progress; totalTime is passed on, but the row
    /// update uses only currentTime.
    /// </summary>
    void UpdateTime(long currentTime, long totalTime)
    {
        if (_currentMarkPlay != null)
        {
            _currentMarkPlay.UpdateProgress(currentTime, totalTime);
        }
    }

    /// <summary>
    /// 设置整个打点界面是不是显示
    /// </summary>
    /// <param name="isShow"></param>
    public void SetMarkPanelListDisplay(bool isShow)
    {
        _markPanelList.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// 加载打点面板
    /// </summary>
    /// <param name="chapters"></param>
    public void LoadMarkContent(string videoName, List<VideoTag.Chapter> chapters, UnityAction<long> action1)
    {
        //加载一个视频所有打点界面
        _markMgr.LoadMarkPanel(videoName, action1, DORefeshLayout);

        // chapters must be non-null; loading the same videoName a second time fails in the
        // manager's Dictionary.Add before this loop runs.
        for (int i = 0; i < chapters.Count; i++)
        {
            //添加打点
            _markMgr[videoName].LoadMarkContent(chapters[i].BeginTime, chapters[i].Title);
        }

        _currentMarkPlay = _markMgr[videoName];
    }

    private void DORefeshLayout()
    {
        StartCoroutine(RefeshLayout());
    }

    IEnumerator RefeshLayout()
    {
        float timer = 0;
        yield return new WaitUntil(() =>
        {
            timer += Time.deltaTime;
            // The layout is rebuilt every frame for just over 0.3 seconds, so the list keeps up
            // with the 0.3-second size tween started by the dropdown button.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_markPanelList);
            return timer > 0.305f;
        });
    }
}
