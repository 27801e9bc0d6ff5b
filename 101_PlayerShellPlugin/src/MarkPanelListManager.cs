/*
 * Keeps one MarkPlayBar per video name, all parented under the same panel list, and destroys them
 * together on Clear.
 */
using System.Collections.Generic;
using Tomato;
using UnityEngine;
using UnityEngine.Events;

public class MarkPanelListManager
{
    /// <summary>
    /// 打点列表
    /// </summary>
    RectTransform _markPanelList;

    Dictionary<string, MarkPlayBar> _markPlayBarDic;

    public MarkPlayBar this[string name]
    {
        get
        {
            // Throws KeyNotFoundException for a name that was never loaded.
            return _markPlayBarDic[name];
        }
    }

    public MarkPanelListManager(RectTransform rect)
    {
        _markPlayBarDic = new Dictionary<string, MarkPlayBar>();
        _markPanelList = rect;
    }

    /// <summary>
    /// 加载打点面板
    /// </summary>
    /// <param name="action1">点击节点回调</param>
    /// <param name="action2">点击下拉时回调</param>
    public void LoadMarkPanel(string videoName, UnityAction<long> action1, UnityAction action2)
    {
        MarkPlayBar markPlayBar = new MarkPlayBar();
        // This must come first, because InitVideoName and RegisterEvent use components that this
        // call looks up in the new panel.
        markPlayBar.LoadMarkPanel(_markPanelList);
        markPlayBar.InitVideoName(videoName);
        markPlayBar.RegisterEvent(action1, action2);
        // Add throws on a duplicate name, and by then the panel has already been instantiated.
        _markPlayBarDic.Add(videoName, markPlayBar);
    }

    public void Clear()
    {
        var iter = _markPlayBarDic.GetEnumerator();
        while (iter.MoveNext())
        {
            iter.Current.Value.Destroy();
        }
        _markPlayBarDic.Clear();
    }


}
