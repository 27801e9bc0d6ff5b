using System;
using UnityEngine;

namespace Common
{
    /// <summary>
    ///     颜色挑选器
    /// </summary>
    public interface IColorPicker
    {
        /// <summary>
        ///     当前颜色
        /// </summary>
        Color Color { get; set; }

        /// <summary>
        ///     Call to enable the color picker with a certain color.
        /// </summary>
        /// <param name="colorCallback">颜色改变回调</param>
        void Show(Action<Color> colorCallback);
    }
}
