using System;
using MeldeLor.UI;
using UnityEngine;

namespace Common._3dpControl
{
    /// <summary>
    ///     3D控件基类
    /// </summary>
    public interface IControl
    {
        /// <summary>
        ///     组件编辑器是否使用默认的属性窗口
        ///     编辑组合控件时，如果该属性设置为false，则优先使用组件编辑器定义的属性窗口
        ///     编辑非组合控件时，该属性无效，永远创建控件自己的属性窗口
        /// </summary>
        bool UseStageEditor { get; set; }

        /// <summary>
        ///     是3dp控件
        /// </summary>
        bool Is3dpControl { get; }

        /// <summary>
        ///     是否是内部控件，即无法从工具箱创建和可见，刚生成时的node请设为True，5144版本改变
        /// </summary>
        bool IsInternalControl { get; set; }

        /// <summary>
        ///     层级索引
        /// </summary>
        int LayerIndex { get; set; }

        /// <summary>
        ///     层级名称
        /// </summary>
        string LayerName { get; set; }

        /// <summary>
        ///     获取设置控件名称
        /// </summary>
        string Name { get; set; }

        /// <summary>
        ///     Name改变事件
        /// </summary>
        [Obsolete("NameChangedEvent has been deprecated. Do not use it any more!", false)]
        event Action<string> NameChangedEvent;

        /// <summary>
        ///     SceneNode控件
        /// </summary>
        IControl SceneNodeControl { get; }

        /// <summary>
        ///     透明度
        /// </summary>
        float Alpha { get; set; }

        /// <summary>
        ///     控件自定义序列化数据
        /// </summary>
        string Data { get; set; }

        /// <summary>
        ///     3D控件对应的克隆体界面
        /// </summary>
        GameObject gameObject { get; }

        /// <summary>
        ///     重新规范化组件序列化的值
        /// </summary>
        void OnSerialize();

        /// <summary>
        /// 添加子节点
        /// </summary>
        /// <param name="child">子控件</param>
        /// <returns></returns>
        bool AddChild(IControl child);

        /// <summary>
        /// 删除子节点
        /// </summary>
        /// <param name="child">子控件</param>
        void RemoveChild(IControl child);

        /// <summary>
        /// 获取3dp控件对应的挂载点
        /// </summary>
        /// <returns></returns>
        GameObject GetMountPoint();

        /// <summary>
        /// 组件的布局属性
        /// </summary>
        ControlLayout ControlLayout { get; set; }
    }
}
