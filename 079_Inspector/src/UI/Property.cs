/*
 * Base property drawer: Start takes the label from a HeaderAttribute when one is present, then
 * runs OnStart; InspectorGUI calls OnInspectorGUI only while the property is visible.
 */
namespace Inspector.UI
{
	public class Property : IProperty
	{
		private string _defaultLabel;

		public string DefaultLabel
		{
			// A null or empty label falls back to the inspector property's name, so setting ""
			// restores the default.
			get => string.IsNullOrEmpty(_defaultLabel) ? InspectorProperty.Name : _defaultLabel;
			set => _defaultLabel = value;
		}

		public IInspectorProperty InspectorProperty { get; set; }

		/// <summary>The value this property draws.</summary>
		public object Target => InspectorProperty?.Value;

		internal void Start()
		{
			var header = (UnityEngine.HeaderAttribute)InspectorProperty.GetCustomAttribute(typeof(UnityEngine.HeaderAttribute));
			if (header != null) _defaultLabel = header.header;
			OnStart();
		}

		internal void Destroy()
		{
			OnDestroy();
		}

		internal void InspectorGUI()
		{
			if (InspectorProperty.IsVisible)
				OnInspectorGUI();
		}

		protected virtual void OnStart() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnInspectorGUI() { }
	}
}
