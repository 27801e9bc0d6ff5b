using System;

namespace Common
{
    /// <summary>
    ///     菜单、工具栏预览
    /// </summary>
    public interface IRuntime
    {
        /// <summary>
        ///     运行时资源修改事件侦听
        /// </summary>
        event Action<RuntimeMode> RuntimeContextChangedEvent;

        /// <summary>
        ///     预览模式
        /// </summary>
        RuntimeMode Mode { get; set; }
    }
}
