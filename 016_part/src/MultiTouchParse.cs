/*
 * While enabled, this turns two-finger touches into zoom callbacks, checked once per frame from
 * Update. cbBeginZoom fires when a second touch appears. cbZoomInOut then receives the change in
 * distance between the first two touches on each later frame. cbEndZoom fires when fewer than two
 * touches remain. m_bMultiTouchBegin tracks whether a pinch is in progress, and m_fDstnTouch holds
 * the previous frame's distance.
 */
using UnityEngine;
using basecode;

public class MultiTouchParse : MonoSingleton<MultiTouchParse>
{
    // 回调轮询周期低于收到回调周期 所以返回值应在外部做好预处理

    public System.Action cbBeginZoom;
    public System.Action cbEndZoom;

    public System.Action<float> cbZoomInOut;    // 相对位移

    protected bool m_bEnable = false;
    protected bool m_bMultiTouchBegin = false;
    protected float m_fDstnTouch = 0f;
    

    private void Update()
    {
        ProcessMultiTouch();
    }

    public void SetEnable(bool bEnable)
    {
        m_bEnable = bEnable;
        // Clearing the flag drops any pinch in progress without cbEndZoom, and the next two-finger
        // frame starts over with cbBeginZoom.
        m_bMultiTouchBegin = false;
    }

    void ProcessMultiTouch()
    {
        if(!m_bEnable)
        {
            return;
        }

        if(Input.touchCount < 2)    // 非多点触碰
        {
            if(m_bMultiTouchBegin)
            {
                m_bMultiTouchBegin = false;

                if (cbEndZoom != null)
                {
                    cbEndZoom();
                }
            }
        }
        else                        // 多指操作
        {
            if (!m_bMultiTouchBegin)
            {
                m_bMultiTouchBegin = true;

                // The first two-finger frame only records a baseline distance; no zoom value is
                // reported yet.
                Touch touch1 = Input.GetTouch(0);
                Touch touch2 = Input.GetTouch(1);
                m_fDstnTouch = Vector2.Distance(touch1.position, touch2.position);

                if (cbBeginZoom != null)
                {
                    cbBeginZoom();
                }
            }
            else
            {
                Touch newTouch1 = Input.GetTouch(0);
                Touch newTouch2 = Input.GetTouch(1);
                float distanceTouch = Vector2.Distance(newTouch1.position, newTouch2.position);
                // The value is relative to the previous frame, not to the pinch start, and
                // positive means the fingers moved apart. Distances of 200 then 230 report 30; a
                // following 220 reports -10.
                float xOffset = distanceTouch - m_fDstnTouch;

                if(cbZoomInOut!=null)
                {
                    cbZoomInOut(xOffset);
                }

                m_fDstnTouch = distanceTouch;
            }
        }
    }
}
