/*
 * Holds one page object's selection state: the drag's begin and end points in the object's own
 * local space, x-ordered working copies of them, the selection rectangle derived from those
 * copies, and the caret indices of selected text, which the page code sets to -1 when nothing is
 * selected.
 */
using UnityEngine;

namespace ObjectSelectPlugin.Scripts
{
    public class ObjectData
    {
        public GameObject mObj;
        public ObjType mObjType;                    // 视图类型 (图片、文字、视频、3D模型等)
        public Vector2 mBeginPoint;                 // 视图-起始点
        public Vector2 mEndPoint;                   // 视图-终止点
        public Vector2 mTempBeginPoint;             // 视图-临时起始点
        public Vector2 mTempEndPoint;               // 视图-临时终止点
        public int mBeginIndex;                     // TextMeshProUGUI-选择文本起始下标
        public int mEndIndex;                       // TextMeshProUGUI-选择文本结束下标
        public RectTransform mRect;                 // 视图rect
        public Rect mSelectRect;                    // 视图选择区域(框选区经过逻辑换算)
        public bool isChange;                       // 视图该帧状态是否有变化
    }
}
