/*
 * Resource kinds; None is defined as Shader, so both equal 0 and cannot be told apart once stored
 * as a number.
 */
namespace PostProcessing.Common
{
	/// <summary>
	/// 资源类型
	/// </summary>
	public enum ResType
	{
		None = Shader,	//数值相同，用来过滤
		Shader = 0,		//过滤
		Texture2D = 1,
		FilterConfig = 2,
		ProductConfig = 3,	//过滤
		AssetBundle = 4,
		GameObject = 5,
		Prefab = 6,
		AudioClip = 7,
		TextAsset = 8,
		Flare = 9,
		ResConfig = 10,
		CubeMap = 11,
		Other = 12,
	}
}
