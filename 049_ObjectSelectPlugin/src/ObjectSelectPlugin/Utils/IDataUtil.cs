using UnityEngine;

namespace ObjectSelectPlugin.Utils
{
    /// <summary>
    /// Per-object text and type queries the selection code relies on.
    /// </summary>
    public interface IDataUtil
    {
        /// <summary>
        /// Decides whether a child is treated as text, video or other.
        /// </summary>
        ObjectSelectPlugin.Scripts.ObjType GetObjectType(GameObject go);

        /// <summary>
        /// Maps a page child to the object that holds its content.
        /// </summary>
        GameObject GetGameObject(GameObject go);

        /// <summary>
        /// 文本的下标位置信息
        /// </summary>
        /// <param name="go">本文的go节点</param>
        /// <param name="pos">当前点击的坐标pos</param>
        /// <returns>返回pos在文本go中的下标</returns>
        int GetCaretPosition(GameObject go, Vector2 pos);

        /// <summary>
        /// 检验 pos点击位置，是否在文本内
        /// </summary>
        /// <param name="go"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        bool IsOverlayText(GameObject go, Vector2 pos);

        /// <summary>
        /// 获取index下标所有文字坐标
        /// </summary>
        /// <param name="go"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        Vector2 GetCharacterPos(GameObject go, int index);

        /// <summary>
        /// 获取index下标所有文字大小
        /// </summary>
        /// <param name="go"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        Vector2 GetCharacterSize(GameObject go, int index);

        /// <summary>
        /// Full text of the node.
        /// </summary>
        string GetTextContent(GameObject go);

        /// <summary>
        /// 获取 目标文本节点的 文本[ startIndex ,endIndex）范围内的 文本字符串
        /// </summary>
        /// <param name="go"></param>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        /// <returns></returns>
        string GetTextContent(GameObject go, int startIndex, int endIndex);

        /// <summary>
        /// 设置 目标文本在其[startIndex,endIndex)范围内的字体背景颜色
        /// </summary>
        /// <param name="go">  目标文本的节点</param>
        /// <param name="color">背景色 </param>
        /// <param name="startIndex">起点</param>
        /// <param name="endIndex">终点</param>
        void SetTextBackgroundColor(GameObject go, Color32 color, int startIndex, int endIndex);

        /// <summary>
        /// 取消文本背景色
        /// </summary>
        /// <param name="go"></param>
        void CancelTextBackgroundColor(GameObject go);

        /// <summary>
        /// Draws an underline over the characters in the given index range.
        /// </summary>
        void SetUnderLine(GameObject go, int startIndex, int endIndex, bool isDotted, Color32 lineColor);

        /// <summary>
        /// Removes all underlines from the node.
        /// </summary>
        void CancelUnderLine(GameObject go);
    }
}
