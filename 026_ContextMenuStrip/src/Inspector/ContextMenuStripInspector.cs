/*
 * MonoBehaviour on the inspector panel. It builds the border, splitline and options sections for
 * one container and keeps the editor in step with it. AwakeInit must run before any events arrive:
 * it creates and fills each section, forwards container size changes as ControlSizeChangeEvent,
 * and subscribes to hierarchy selection changes. OnDestroy removes that subscription. When a menu
 * item is selected in the hierarchy, each entry of its top-level container opens its submenu only
 * if it belongs to that item; every other entry is closed.
 */
using UnityEngine;
using System;
using Common;
using Common.Events;
using UICommon.Editor;
using Autofac;
using Common._3dpControl;
using Tomato.Events;

namespace ContextMenuStrip.Inspector
{
    //菜单属性面板
    class ContextMenuStripInspector : MonoBehaviour
    {
        private IColorPicker _colorPicker;
        private ContextMenuContainer _container;
        private BorderInspector _borderInpsector;
        private OptionsInspector _optionsIinspector;
        private SplitlineInspector _splitlineInspector;

        //eventAggregator
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// Each section binds its listeners in its constructor and then reads current values in
        /// Active.
        /// </summary>
        public void AwakeInit(GameObject target, ContextMenuContainer container, IColorPicker colorPicker)
        {
            _container = container;
            _colorPicker = colorPicker;
            _borderInpsector = new BorderInspector(target, container, _colorPicker);
            _borderInpsector.Active();
            
            _splitlineInspector = new SplitlineInspector(target, container, _colorPicker);
            _splitlineInspector.Active();
            
            _optionsIinspector = new OptionsInspector(target, container, _colorPicker);
            _optionsIinspector.Active();
            
            _container.OnSizeChangeEvent += OnContextMenuStripSizeChange;

            IContainer AIRefitComponents = DependencyInjection.Container;
            _eventAggregator = AIRefitComponents.Resolve<IEventAggregator>();
            _eventAggregator.GetEvent<HierarchyControlTreeSelectChangeEvent>().Subscribe(OnHierarchyControlTreeSelectChangeEvent);
        }

        private void OnDestroy()
        {
            // The aggregator is null if AwakeInit never ran, so there is nothing to unsubscribe.
            if (_eventAggregator == null)
                return;
            _eventAggregator.GetEvent<HierarchyControlTreeSelectChangeEvent>().Unsubscribe(OnHierarchyControlTreeSelectChangeEvent);
        }

        private void OnContextMenuStripSizeChange()
        {
            _eventAggregator.GetEvent<ControlSizeChangeEvent>().Publish(_container);
        }

        //树型控件选中状态改变
        private void OnHierarchyControlTreeSelectChangeEvent(IControl control)
        {
            // A null control or any other control type fails this check and is ignored.
            if ((control as Control) is ContextMenuItemStrip)
            {
                //故一级菜单控件的选中状态和菜单条目控件的选中相同
                ContextMenuContainer rootMenuStrip = control.gameObject.transform.parent.parent.GetComponent<ContextMenuContainer>();
                foreach (var child in rootMenuStrip.Items)
                {
                    GameObject obj = null;
                    // These are exact type checks, so subclasses do not match; entries of other
                    // types leave obj null and are closed.
                    if (child.GetType() == typeof(ContextMenuItemStrip))
                        obj = child.gameObject;
                    else if (child.GetType() == typeof(SubContextMenuContainer))
                        obj = (child as SubContextMenuContainer).ItemUpLevel.gameObject;

                    //编辑状态子菜单引起的其他子菜单自动Close不影响呈现
                    //此处强制打开当选中的一级菜单
                    child.SetSubMenuStripActive(obj == control.gameObject, true);
                }
            }
        }
    }
}
