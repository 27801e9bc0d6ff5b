/*
 * Root editor node of the panel. It creates one ObjectEditorNode child per target and paints a
 * header row as its own content. After painting, it attaches the widget views under the host
 * transform and gives the root layout its size.
 */
using System;
using System.Collections.Generic;
using Inspector.Common;
using Inspector.Layout;

namespace Inspector.UI
{
    /// <summary>
    /// 整个编辑器根结点
    /// </summary>
    internal class InspectorEditor : EditorNode
    {
        private readonly IInspectorTransform _inspectorTransform;
        
        public InspectorEditor(IInspectorTransform inspectorTransform)
            : base(Singleton<InspectorTypeFactory>.Instance)
        {
            if (inspectorTransform == null) throw new ArgumentNullException("inspectorTransform");
            _inspectorTransform = inspectorTransform;
        }

        public void Init(List<object> targets)
        {
            Clear();

            for (int i = 0; i < targets.Count; i++)
            {
                object target = targets[i];
                // Each child is linked to this parent before Start runs, so its Parent is already
                // set during OnStart.
                ObjectEditorNode node = new ObjectEditorNode(target)
                {
                    Parent = this
                };
                Child.Add(node);
                node.Start();
            }
        }

        public void Clear()
        {
            // Destroys the header widgets first, then every child node, and then empties the list
            // so that a later Init starts fresh.
            WidgetRoot?.Destroy();
            WidgetRoot = null;
            for (int i = 0; i < Child.Count; i++)
            {
                IEditorNode editor = Child[i];
                editor.Destroy();
            }
            Child.Clear();
        }
        
        /// <summary>
        /// 更新UI层级
        /// </summary>
        public void UpdateUIHierarchy()
        {
            if(WidgetRoot == null) return;
            
            IWidget widgetRoot = WidgetRoot;
            // The root view goes under the host transform, and every other view goes under its
            // parent widget's view. SetParent with false keeps local position and scale, and views
            // that already sit under the right parent are left untouched.
            UIUtility.TraversingTree(widgetRoot, (f) =>
            {
                UnityEngine.Transform parent = f == widgetRoot ? _inspectorTransform.GeTransform() : f.Parent.view.gameObject.transform;
                if (f.view.gameObject.transform.parent != parent)
                    f.view.gameObject.transform.SetParent(parent, false);
            });
        }

        /// <summary>
        /// 更新布局
        /// </summary>
        /// <param name="size">指定大小</param>
        public void UpdateLayout(UnityEngine.Vector2 size)
        {
            if(WidgetRoot == null) return;
            
            ILayoutEntry layoutEntry = WidgetRoot.Layout;

            // Widths are computed and assigned before heights are computed. For example, a 300 by
            // 500 area gives SetHorizontal(0, 300) first and then SetVertical(0, 500).
            layoutEntry.CalcWidth();
            layoutEntry.SetHorizontal(0, size.x);

            layoutEntry.CalcHeight();
            layoutEntry.SetVertical(0, size.y);
        }

        public UnityEngine.Vector2 MinSize()
        {
            if (WidgetRoot == null) return UnityEngine.Vector2.zero;
            ILayoutEntry layoutEntry = WidgetRoot.Layout;
            return new UnityEngine.Vector2(layoutEntry.MinWidth, layoutEntry.MinHeight);
        }

        /// <summary>
        /// 编辑器布局
        /// </summary>
        protected override void OnInspectorGUI()
        {
            // Replaces the base painting of a root property, which this node does not have. It
            // draws one horizontal row holding a label that stretches across the width.
            InspectorLayout.BeginVertical();

            InspectorLayout.BeginHorizontal();
            InspectorLayout.LabelField(" 属性面板",new LayoutOption(LayoutOption.Type.StretchWidth,1));
            InspectorLayout.EndHorizontal();
            
            InspectorLayout.EndVertical();
        }

    }
}
