/*
 * Runtime hooks for the pop-up menu, registered as the IPlayRuntimeContext named ContextMenuStrip.
 * Run passes false, false to the container's ActiveItemSubMenuStrip. Exit reactivates the menu and
 * passes true, true. If the menu was inactive beforehand, Exit also publishes an event carrying
 * the menu as the editable control.
 */
using ContextMenuStrip;
using Autofac;
using Common;
using Tomato.Events;
using UICommon.Editor;
using UnityEngine;

namespace ContextMenuStrip
{
    [Register(typeof(IPlayRuntimeContext), nameof(ContextMenuStrip))]
    internal class ContextMenuStripRuntimeContext : IPlayRuntimeContext
    {
        /// <summary>
        /// 目标对象
        /// </summary>
        public object Target { get; set; }


        /// <summary>
        /// gameObject
        /// </summary>
        public GameObject gameObject { get; set; }

        /// <summary>
        /// 运行
        /// </summary>
        public void Run()
        {
            ContextMenuStrip editableControl = gameObject.GetComponent<ContextMenuStrip>();

            editableControl.Container.ActiveItemSubMenuStrip(false, false);
        }

        /// <summary>
        /// 退出
        /// </summary>
        public void Exit()
        {
            // Read before SetActive(true) below, so it records whether the menu was hidden before
            // Exit.
            bool activeSelf = gameObject.activeInHierarchy;

            ContextMenuStrip editableControl = gameObject.GetComponent<ContextMenuStrip>();
            // A menu that is being destroyed is left alone.
            if (editableControl.IsDestroying) return;

            editableControl.SetActive(true);
            editableControl.Container.ActiveItemSubMenuStrip(true, true);

            // 发布激活可编辑控件变化事件
            if (activeSelf == false)
            {
                IEventAggregator application = DependencyInjection.Container.Resolve<IEventAggregator>();
                application
                    .GetEvent<UICommon.Editor.ActiveControlEditableOnEnterEditEvent>()
                    .Publish(editableControl);
            }
        }
    }
}
