/*
 * Serializable choice between Top (0) and Bottom (1) placement.
 */
using System;

namespace MeldeLor.UI
{
    /// <summary>
    /// 水平位置
    /// </summary>
    [Serializable]
    public enum HorizontalPosition
    {
        Top = 0,
        Bottom = 1,
    }
}
