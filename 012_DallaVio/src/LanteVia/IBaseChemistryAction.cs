using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Interface;
using System;

namespace LanteVia
{
	/// <summary>
	/// Shared contract for actions that bind to a single chemical component by ID and expose its
	/// values by name.
	/// </summary>
	public interface IBaseChemistryAction
	{
		/// <summary>
		/// Representative of the action UID.
		/// </summary>
		string ID { get; }

		/// <summary>
		/// Detach the entity that is mounted.
		/// </summary>
		void UnbindComponent();

		/// <summary>
		/// Mounts the component of the specified ID to the item object.
		/// </summary>
		/// <param name="componentId">Chemical component UID.</param>
		/// <returns>Whether mounting is successful or not.</returns>
		bool BindComponent(string componentId);

		/// <summary>
		/// Subscribes to value changes of the bound component; pair every registration with
		/// UnregisterValueChangeCallback.
		/// </summary>
		void RegisterValueChangeCallback(EventHandler<ValueChangedEventArgs> callback);

		void UnregisterValueChangeCallback(EventHandler<ValueChangedEventArgs> callback);

		/// <summary>
		/// Get Chemical Object Properties Based on Action Selector Nam.
		/// </summary>
		/// <param name="attrName">Selector Name.</param>
		/// <returns>Chemical object properties.</returns>
		object Get(string attrName);

		/// <summary>
		/// Sets the chemical object property using the action selector name.
		/// </summary>
		/// <param name="attrName">Selector name.</param>
		/// <param name="attrValue">The property that needs to be set.</param>
		void Set(string attrName, object attrValue);
	}
}
