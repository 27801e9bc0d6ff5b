/*
 * Front end of the property panel: it owns one InspectorEditor and turns its public calls into the
 * editor's steps. Handle replaces the targets on show. Paint rebuilds the widgets, reparents their
 * views under the panel transform, and then lays them out within LayoutArea. Setting LayoutArea to
 * a different size lays the panel out again without rebuilding it.
 */
using System;
using System.Collections.Generic;
using Inspector.Common;
using Inspector.Layout;
using UnityEngine;

namespace Inspector.UI
{
    /// <summary>
    /// 属性面板应用程序核心
    /// </summary>
    internal class Inspector : IInspector
    {
        private readonly InspectorEditor _inspectorEditor;

        private Vector2 _layoutArea;
        /// <summary>
        /// 面板区域
        /// </summary>
        public Vector2 LayoutArea
        {
            get => _layoutArea;
            set
            {
                if(SetPropertyUtility.SetProperty(ref _layoutArea,value))
                {
                    UpdateLayout(_layoutArea);
                }
            }
        }

        /// <summary>
        /// Minimum size of the last built widget tree; it is zero before anything has been painted.
        /// </summary>
        public Vector2 LayoutMinArea => _inspectorEditor.MinSize();

        /// <summary>
        /// 新建属性面板
        /// </summary>
        /// <param name="contextCache">布局上下文缓存</param>
        /// <param name="inspectorTransform">绘制UI的Tranfrom</param>
        public Inspector(IInspectorContextCache contextCache, IInspectorTransform inspectorTransform)
        {
            if (contextCache == null) throw new ArgumentNullException("contextCache");
            if (inspectorTransform == null) throw new ArgumentNullException("inspectorTransform");

            _inspectorEditor = new InspectorEditor(inspectorTransform);
        }
        
        /// <summary>
        /// 处理属性任务
        /// </summary>
        /// <param name="targets">指定属性对象列表</param>
        public void Handle(List<object> targets)
        {
            Clear();
            _inspectorEditor.Init(targets);
        }

        /// <summary>
        /// 强制刷新
        /// </summary>
        public void Paint()
        {
            // Repaint sets the widget root; without it, the next two steps return early and do
            // nothing.
            Repaint();
            UpdateUIHierarchy();
            UpdateLayout(LayoutArea);
        }


        private void UpdateUIHierarchy()
        {
            _inspectorEditor.UpdateUIHierarchy();
        }
        
        /// <summary>
        /// 清除属性对象
        /// </summary>
        public void Clear()
        {
            _inspectorEditor.Clear();
        }

        /// <summary>
        /// 检查是否要全部刷新属性
        /// </summary>
        public void CheckRepaint()
        {
            // Always repaints in full; no check for changes is made.
            Paint();
        }
        
        private void UpdateLayout(Vector2 size)
        {
            _inspectorEditor.UpdateLayout(size);
        }

        private void Repaint()
        {
            _inspectorEditor.Paint();
        }
    }
}
