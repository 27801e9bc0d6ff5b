using System.Collections.Generic;
using UnityEngine;

namespace UICommon.Fonts
{
    /// <summary>
    /// 字体管理
    /// </summary>
    public interface IFontManager
    {
        /// <summary>
        /// 获取字体名称列表
        /// </summary>
        /// <returns>名称列表</returns>
        List<string> GetFontAliasList();

        /// <summary>
        /// 获取导入的字体名称列表
        /// </summary>
        /// <returns>字体名称列表</returns>
        List<string> GetExternFontAliasList();

        /// <summary>
        /// 获取对应的字体
        /// </summary>
        /// <param name="fontAlisa">字体别名</param>
        /// <returns></returns>
        Font GetFont(string fontAlisa);
    }
}
