using UnityEngine;

namespace Common
{
    /// <summary>
    ///     显示在组件导航上层的标题栏
    /// </summary>
    public interface IEditor
    {
        /// <summary>
        ///     组件编辑器对应的BarIcon资源路径，相对路径：UIDESINGER/Resources/
        /// </summary>
        string BarIcon { get; }

        /// <summary>
        ///     组件编辑器标题
        /// </summary>
        string BarTitle { get; }

        /// <summary>
        ///     组件编辑器对应的设置界面的分组，可让组件编辑器使用其他编辑器的设置界面
        /// </summary>
        string BarTitleGroup { get; set; }

        /// <summary>
        ///     组件
        /// </summary>
        _3dpControl.IControl _3DpControl { get; set; }

        /// <summary>
        ///     编辑对象
        /// </summary>
        object Target { get; set; }

        /// <summary>
        ///     创建设置界面
        /// </summary>
        /// <returns></returns>
        GameObject CreateInspectorGui();

        /// <summary>
        ///     摧毁设置界面
        /// </summary>
        void Destroy();
    }
}
