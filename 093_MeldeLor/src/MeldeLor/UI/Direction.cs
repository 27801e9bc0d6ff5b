/*
 * Serializable horizontal or vertical orientation choice, stored as 0 and 1.
 */
using System;

namespace MeldeLor.UI
{
    /// <summary>
    /// 方向
    /// </summary>
    [Serializable]
    public enum Direction
    {
        Horizontal = 0,
        Vertical = 1,
    }
}
