namespace Inspector.Common
{
	using System.Collections.Generic;

	internal static class SetPropertyUtility
	{
		/// <summary>Stores the new value and returns true only when it differs from the current one.</summary>
		public static bool SetProperty<T>(ref T currentValue, T newValue)
		{
			if (EqualityComparer<T>.Default.Equals(currentValue, newValue)) return false;
			currentValue = newValue;
			return true;
		}

		public static bool SetStruct<T>(ref T currentValue, T newValue) where T : struct
		{
			return SetProperty(ref currentValue, newValue);
		}
	}
}
