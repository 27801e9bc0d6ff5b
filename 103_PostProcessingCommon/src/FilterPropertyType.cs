/*
 * Generic property kinds numbered 0 to 12; the explicit values keep stored integers stable if
 * members are reordered.
 */
namespace PostProcessing.Common
{
	/// <summary>
	/// 通用属性类型
	/// </summary>
	public enum FilterPropertyType
	{
		Int = 0,
		Float = 1,
		Bool = 2,
		Vector = 3,
		Color = 4,
		Matrix = 5,
		Texture = 6,
		Keyword = 7,
		Enum = 8,
		Object = 9,
		CurveFloat = 10,
		GradientColor = 11,
		Shader = 12,
	}
}
