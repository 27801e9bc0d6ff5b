/*
 * Tracks four corner child transforms named LeftTop, RightTop, RightBottom and LeftBottom and
 * reports their world positions; the lookups run in Awake and again in Start.
 */
using UnityEngine;

public class CornerController : MonoBehaviour {
    Transform m_tfLeftTop;
    Transform m_tfRightTop;
    Transform m_tfRightBottom;
    Transform m_tfLeftBottom;

    void Awake () {
        m_tfLeftTop = transform.FindChild("LeftTop");
        m_tfRightTop = transform.FindChild("RightTop");
        m_tfRightBottom = transform.FindChild("RightBottom");
        m_tfLeftBottom = transform.FindChild("LeftBottom");
}

    void Start()
    {
        m_tfLeftTop = transform.FindChild("LeftTop");
        m_tfRightTop = transform.FindChild("RightTop");
        m_tfRightBottom = transform.FindChild("RightBottom");
        m_tfLeftBottom = transform.FindChild("LeftBottom");
    }

    void Update () {
	}

    /// <summary>
    /// 获取4个边角坐标
    /// </summary>
    /// <returns></returns>
    public Vector3[] GetCorners()
    {
        // World positions in the order left-top, right-top, right-bottom, left-bottom; if a named
        // child was not found, its field is null and reading position throws.
        return new Vector3[4] { m_tfLeftTop.position, m_tfRightTop.position, m_tfRightBottom.position, m_tfLeftBottom.position };
    }
}
