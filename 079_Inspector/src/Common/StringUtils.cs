namespace Inspector.Common
{
	using System.Globalization;

	/// <summary>Numbers to and from the text of the input boxes, culture-free; text that is no number reads as 0.</summary>
	internal static class StringUtils
	{
		public static string ToString(float value)
		{
			return value.ToString("0.###", CultureInfo.InvariantCulture);
		}

		public static float ToFloat(string text)
		{
			float value;
			return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
		}

		public static int ToInt(string text)
		{
			int value;
			if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) return value;
			return (int)ToFloat(text);
		}
	}
}
