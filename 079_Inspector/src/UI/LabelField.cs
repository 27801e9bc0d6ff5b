/*
 * Creates text labels through the base field creation; the overload that takes options applies
 * them to the new label's layout entry.
 */
using Inspector.Layout;
using MeldeLor.UI;

namespace Inspector.UI
{
    /// <summary>
    /// 标签。
    /// </summary>
    internal class LabelField : FieldBase
    {
        public LabelField(IInspectorContext context) : base(context)
        {
        }
        
        public void Create(string text, params LayoutOption[] options)
        {
            Label label = CreateLabel(text);
            LayoutUtility.ApplyOptions(label.Layout, options);
        }
        
        public void Create(string text)
        {
            CreateLabel(text);
        }
        
        private Label CreateLabel(string text)
        {
            // Both Create overloads come through here, so the text is set once when the label is
            // created.
            Label label = CreateField<Label>();
            label.Text = text;
            return label;
        }
    }
}
