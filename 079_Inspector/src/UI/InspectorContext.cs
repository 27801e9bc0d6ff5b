/*
 * Per-node paint context that carries the widget pool the node draws from.
 */
namespace Inspector.UI
{
    internal class InspectorContext
    {
        public EditorWidgetPool CurrentWidgetPool { get; set; }
    }
}
