/*
 * Creates an empty placeholder widget in the current layout; the overload that takes options
 * applies them to the placeholder's layout entry.
 */
using Inspector.Layout;

namespace Inspector.UI
{
    internal class PlaceholderField : FieldBase
    {
        public PlaceholderField(IInspectorContext context) : base(context)
        {
        }
        
        public void Create(params LayoutOption[] options)
        {
            Placeholder placeholder = CreatePlaceholder();
            LayoutUtility.ApplyOptions(placeholder.Layout, options);
        }
        
        public void Create()
        {
            CreatePlaceholder();
        }
        
        private Placeholder CreatePlaceholder()
        {
            return CreateField<Placeholder>();
        }
    }
}
