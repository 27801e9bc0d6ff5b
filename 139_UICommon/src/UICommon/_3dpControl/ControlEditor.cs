/*
 * Builds inspector editors for the UIMonoBehaviour components on a control's GameObject. It asks
 * the resolved editor manager for an editor for each component type, then binds each editor to its
 * component and to that object's Control.
 */
using System;
using System.Collections.Generic;
using Autofac;
using Common;
using Common._3dpControl;
using UnityEngine;

namespace UICommon._3dpControl
{
    public static class ControlEditor
    {
        /// <summary>
        /// 添加所有组件编辑
        /// </summary>
        public static List<IEditor> GetEditors(this IControl control)
        {
            var components = new List<UIMonoBehaviour>(control.gameObject.GetComponents<UIMonoBehaviour>());
            //由于控件是按照从上到下方式添加，先添加的组件先初始化，但是如果先添加的组件要依赖于后添加的组件，会导致依赖出错
            //这里要反过来
            //这里将会按照从上到下返回通用组件的编辑器
            //注意，这里仅返回通用组件的编辑器
            components.Reverse();

            // Example: components A, B, C yield editors in the order C, B, A, and any type the
            // manager has no editor for is skipped.
            return GetEditors(components);
        }

        private static List<IEditor> GetEditors(IEnumerable<UIMonoBehaviour> components)
        {
            var list = new List<IEditor>();
            var manager = DependencyInjection.Container.Resolve<IEditorManager>();

            foreach (var com in components)
            {
                var editor = manager.GetEditor(com.GetType());
                if (editor == null)
                {
                    continue;
                }
                // Taken from the component's own GameObject, so it is null when that object
                // carries no Control.
                editor._3DpControl = com.gameObject.GetComponent<Control>();
                editor.Target = com;
                list.Add(editor);
            }

            return list;
        }
    }
}
