using System.Collections.Generic;

namespace UICommon.Fonts
{
    /// <summary>
    /// 读取字体设定xml文件信息
    /// </summary>
    interface IFontConfigurationReader
    {
        /// <summary>
        /// 读取字体配置文件
        /// </summary>
        void Read();

        /// <summary>
        /// 字体描述列表
        /// </summary>
        List<IFontDescription> Descriptions { get; }

        /// <summary>
        /// 根据别名获取字体描述
        /// </summary>
        /// <param name="alias">别名</param>
        /// <returns>字体描述</returns>
        IFontDescription GetFontDescription(string alias);

        /// <summary>
        /// 删除重置字体描述
        /// </summary>
        /// <param name="alias">字体别名</param>
        void RemoveDirtyCache(string alias);
    }
}
