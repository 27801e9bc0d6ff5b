using UnityEngine;

namespace MeldeLor.UI
{
    /// <summary>
    /// Geometry for nine-sliced borders: adjusting borders after resizing, computing the 5x5 key
    /// points, and hit testing with the center excluded by default.
    /// </summary>
    public interface IBorderCalc
    {
        /// <summary>
        /// 取得调整后的边框
        /// </summary>
        /// <param name="border">边框</param>
        /// <param name="originalRect">原始矩形</param>
        /// <param name="adjustedRect">调整后矩形</param>
        /// <returns>调整后的边框</returns>
        Vector4 GetAdjustedBorders(Vector4 border, Rect originalRect, Rect adjustedRect);

        /// <summary>
        /// 九宫格的图像边界5x5点的信息
        /// </summary>
        /// <param name="rect">物体占用的屏幕矩形</param>
        /// <param name="padding">间距</param>
        /// <param name="border">边框</param>
        /// <returns>5x5个点的信息</returns>
        Vector2[] NineSlicedKeyPoint(Rect rect, Vector4 padding, Vector4 border);

        /// <summary>
        /// 九宫格的射线投射检查
        /// </summary>
        /// <param name="localHitPoint">射线命中点的本地位置</param>
        /// <param name="rect">物体占用的屏幕矩形</param>
        /// <param name="padding">间距</param>
        /// <param name="border">边框</param>
        /// <param name="raycastCenter">是否为中心添加命中</param>
        bool RaycastNineSliced(Vector2 localHitPoint,Rect rect,Vector4 padding,Vector4 border,bool raycastCenter = false);
    }
}
