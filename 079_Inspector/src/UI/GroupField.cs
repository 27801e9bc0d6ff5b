/*
 * Opens and closes vertical and horizontal layout groups through the base class, setting spacing,
 * margin and layout options on each new group. Every Begin call must be paired with the matching
 * End call, which closes the group through EndLayoutGroup. Vertical groups opened without explicit
 * spacing get a spacing of 1. Horizontal groups opened without explicit spacing keep whatever
 * CreateHorizontal gives them.
 */
using Inspector.Layout;

namespace Inspector.UI
{
    internal class GroupField : FieldBase
    {
        public GroupField(IInspectorContext context) : base(context)
        {
        }
        
        //布局组

        /// <summary>
        /// 开始一个新的垂直自动布局组
        /// </summary>
        public void BeginVertical(params LayoutOption[] options)
        {
            Vertical layoutGroup = CreateVertical();
            layoutGroup.Layout.Spacing = 1f;
            // Spacing is set before the options are applied, so any spacing the options carry is
            // applied after it.
            LayoutUtility.ApplyOptions(layoutGroup.Layout, options);
        }

        public void BeginVertical()
        {
            Vertical layoutGroup = CreateVertical();
            layoutGroup.Layout.Spacing = 1f;
        }

        public void BeginVertical(float spacing, RectOffset margin, params LayoutOption[] options)
        {
            Vertical layoutGroup = CreateVertical();
            // Options are applied first and then spacing and margin are written, so the explicit
            // arguments take effect last.
            LayoutUtility.ApplyOptions(layoutGroup.Layout, options);
            layoutGroup.Layout.Spacing = spacing;
            layoutGroup.Layout.Margin = margin;
        }

        public void BeginVertical(float spacing, RectOffset margin)
        {
            Vertical layoutGroup = CreateVertical();
            layoutGroup.Layout.Spacing = spacing;
            layoutGroup.Layout.Margin = margin;
        }


        public void EndVertical()
        {
            base.EndLayoutGroup();
        }
        
        
        public void BeginHorizontal(float spacing, RectOffset margin, params LayoutOption[] options)
        {
            Horizontal layoutGroup = CreateHorizontal();
            LayoutUtility.ApplyOptions(layoutGroup.Layout, options);
            layoutGroup.Layout.Spacing = spacing;
            layoutGroup.Layout.Margin = margin;
        }
        
        public void BeginHorizontal(float spacing, RectOffset margin)
        {
            Horizontal layoutGroup = CreateHorizontal();
            layoutGroup.Layout.Spacing = spacing;
            layoutGroup.Layout.Margin = margin;
        }
        
        public void BeginHorizontal(params LayoutOption[] options)
        {
            Horizontal layoutGroup = CreateHorizontal();
            LayoutUtility.ApplyOptions(layoutGroup.Layout, options);
        }

        public void BeginHorizontal()
        {
            CreateHorizontal();
        }


        public void EndHorizontal()
        {
            base.EndLayoutGroup();
        }
    }
}
