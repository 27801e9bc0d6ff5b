/*
 * Shows a configured mask UI for a page whose URL matches keywords. Each MaskInfo holds one or two
 * keywords and a prefab path. Init must run first to set the parent. ShowUrlMask hides the
 * previous mask, then picks the first entry whose keywords appear in the URL. It then reactivates
 * a cached instance or loads a new one under the parent. Instances are cached by combined keyword
 * and hidden rather than destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using EBookPlugin.Scripts.Utils;

[Serializable]
public class MaskInfo
{
    public string keyword;
    public string keyword2;
    public string maskUI;
    /// <summary>
    /// 合并的关键词
    /// </summary>
    /// <returns></returns>
    public string GetCombineKeyword()
    {
        // Joins the keywords with no separator, so "book" and "page" give "bookpage". Two empty
        // keywords give the empty string, which callers treat as no keyword.
        string keywords = string.Empty;
        if (!string.IsNullOrEmpty(keyword))
        {
            keywords = keyword;
        }
        if (!string.IsNullOrEmpty(keyword2))
        {
            keywords += keyword2;
        }
        return keywords;
    }
}

public class WebPageMask : MonoSingleton<WebPageMask>
{
    /// <summary>
    /// 遮罩配置
    /// </summary>
    [SerializeField]
    List<MaskInfo> m_listMaskInfo = new List<MaskInfo>();
    /// <summary>
    /// key为合并后的关键词
    /// </summary>
    Dictionary<string, MaskInfo> m_dictMaskInfo = new Dictionary<string, MaskInfo>();
    /// <summary>
    /// key为合并后的关键词
    /// </summary>
    Dictionary<string, RectTransform> m_dictUrlMask = new Dictionary<string, RectTransform>();
    /// <summary>
    /// 遮罩的父节点
    /// </summary>
    Transform m_trMaskParent;
    /// <summary>
    /// 最后一个激活的遮罩
    /// </summary>
    RectTransform m_rtLastMask;
    /// <summary>
    /// 初始化遮罩
    /// </summary>
    /// <param name="maskParent"></param>
    public void Init(Transform maskParent)
    {
        m_trMaskParent = maskParent;
        m_dictMaskInfo.Clear();
        foreach (var m in m_listMaskInfo)
        {
            var keywords = m.GetCombineKeyword();
            if (string.IsNullOrEmpty(keywords))
            {
                continue;
            }
            // Entries with empty keywords are skipped, and a later entry with the same combined
            // key overwrites an earlier one.
            m_dictMaskInfo[keywords] = m;
        }
    }
    /// <summary>
    /// 隐藏上一个激活的遮罩
    /// </summary>
    public void HideLastUrlMask()
    {
        // m_rtLastMask is kept after hiding, so hiding it again does nothing new.
        if (m_rtLastMask == null)
        {
            return;
        }
        m_rtLastMask.gameObject.SetActive(false);
    }
    public void ShowUrlMask(string url)
    {
        HideLastUrlMask();
        // Without Init no parent is known and nothing is shown, but the previous mask has already
        // been hidden.
        if (m_trMaskParent == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        MaskInfo maskInfo = null;
        // The list is scanned in order, so the first matching entry wins even when a later one is
        // more specific.
        foreach (var m in m_listMaskInfo)
        {
            //如果关键字匹配
            if (!string.IsNullOrEmpty(m.GetCombineKeyword()) && url.Contains(m.keyword))
            {
                if (string.IsNullOrEmpty(m.keyword2) || url.Contains(m.keyword2))
                {
                    maskInfo = m;
                    break;
                }
            }
        }
        if (maskInfo == null)
        {
            return;
        }
        var keywords = maskInfo.GetCombineKeyword();
        //是否有缓存
        RectTransform rectTrans = null;
        // All URLs matching the same entry share one cached instance.
        m_dictUrlMask.TryGetValue(keywords, out rectTrans);
        if (rectTrans != null)
        {
            //有则显示
            rectTrans.gameObject.SetActive(true);
            m_rtLastMask = rectTrans;
            // Moving it to the last sibling puts it in front of other masks under the same parent.
            rectTrans.SetAsLastSibling();
        }
        else
        {
            //创建
            rectTrans = GoFunc.LoadGameObject<RectTransform>(maskInfo.maskUI, m_trMaskParent);
            //初始化
            rectTrans.localPosition = Vector3.zero;
            rectTrans.localScale = Vector3.one;
            rectTrans.localRotation = Quaternion.identity;
            // m_rtLastMask is set in both branches, so the next call hides exactly this mask.
            m_rtLastMask = rectTrans;
            m_dictUrlMask[keywords] = rectTrans;
        }
    }
}
