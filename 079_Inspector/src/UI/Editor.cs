/*
 * Base custom editor; by default its GUI pass paints the attached editor node and does nothing
 * when none is set.
 */
namespace Inspector.UI
{
	public class Editor : IEditor
	{
		public IInspectorObject inspectorObject { get; internal set; }

		internal ObjectEditorNode EditorNode { get; set; }

		public virtual void OnStart() { }

		public virtual void OnDestroy() { }

		public virtual void OnInspectorGUI()
		{
			EditorNode?.PaintInspector();
		}
	}
}
