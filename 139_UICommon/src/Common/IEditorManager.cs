using System;

namespace Common
{
    /// <summary>
    ///     编辑器管理
    /// </summary>
    public interface IEditorManager
    {
        /// <summary>
        ///     获取组件设置界面
        /// </summary>
        /// <param name="component">组件</param>
        /// <returns></returns>
        IEditor GetEditor(Type component);
    }
}
