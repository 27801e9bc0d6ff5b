namespace Inspector.Common
{
	using System;

	/// <summary>
	/// Marks a class as belonging to another type (an editor to the type it edits, a drawer to the type it draws);
	/// AssociationTypeLookup finds the class by that type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public abstract class AssociatedAttribute : Attribute
	{
		public Type ConnectType { get; }

		protected AssociatedAttribute(Type connectType)
		{
			if (connectType == null) throw new ArgumentNullException(nameof(connectType));
			ConnectType = connectType;
		}
	}
}
