using UnityEngine;

namespace SRInputDeviceLib
{
    /// <summary>
    /// Input 光标
    /// </summary>
    public interface ISRCursor : IMinoLixPart
    {
        /// <summary>
        /// 光标锁
        /// </summary>
        CursorLockMode CursorLockMode { get; set; }

        /// <summary>
        /// 光标可视
        /// </summary>
        bool CursorVisible { get; set; }

        /// <summary>
        /// 光标锁定位置
        /// </summary>
        Vector3 LockedPosition { get; }

        /// <summary>
        /// 设置光标模型
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="hotspot"></param>
        /// <param name="cursorMode"></param>
        void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode);

        /// <summary>
        /// 更新
        /// </summary>
        void CursorUpdate();

        /// <summary>
        /// 光标所在世界空间
        /// </summary>
        Vector3 ScreenPointPosition { get; }

        /// <summary>
        /// 光标游标
        /// </summary>
        Vector2 CompositionCursorPos { get; set; }
    }
}
