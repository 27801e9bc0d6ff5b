/*
 * Turns the mouse wheel's per-frame vertical delta into begin, ongoing and end callbacks for one
 * global listener. Update polls it only after SetEnable(true).
 */
using EBookPlugin.Scripts.Utils;
using System;
using UnityEngine;

/// <summary>
/// 全局鼠标滚动监听
/// </summary>
public class MouseScrollListener : MonoSingleton<MouseScrollListener>
{
    /// <summary>
    /// 开始滚动回调
    /// </summary>
    public Action cbBeginScroll;
    /// <summary>
    /// 鼠标滚动中回调
    /// </summary>
    public Action<float> cbMouseScroll;
    /// <summary>
    /// 滚动结束回调
    /// </summary>
    public Action cbEndScroll;

    bool m_bBeginScroll;
    bool m_bEnable;

    private void Update()
    {
        // Disabling mid-scroll leaves m_bBeginScroll set, so the end callback waits until the
        // listener is enabled again and a still frame is seen.
        if (!m_bEnable)
        {
            return;
        }
        ProcessMouseScroll();
    }
    /// <summary>
    /// 设置是否启用滚动监听
    /// </summary>
    public void SetEnable(bool bEnable)
    {
        m_bEnable = bEnable;
    }
    /// <summary>
    /// 处理鼠标滚动
    /// </summary>
    void ProcessMouseScroll()
    {
        // A frame with zero delta closes a scroll run, so the end callback fires once, on the
        // first still frame after movement.
        if (Input.mouseScrollDelta.y == 0)
        {
            if (m_bBeginScroll)
            {
                m_bBeginScroll = false;
                if (cbEndScroll != null)
                {
                    cbEndScroll();
                }
            }
        }
        else
        {
            // Begin fires only on the first nonzero frame of a run. The scroll callback still gets
            // every nonzero delta, including that first one.
            if (!m_bBeginScroll)
            {
                m_bBeginScroll = true;
                //开始滚动回调
                if (cbBeginScroll != null)
                {
                    cbBeginScroll();
                }
            }
            if (cbMouseScroll != null)
            {
                cbMouseScroll(Input.mouseScrollDelta.y);
            }
        }
    }
}
