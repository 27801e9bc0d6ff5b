/*
 * Asset kinds used for filtering, with fixed, gapped values: only 0, 1, 5 and 8 have names.
 */
using UnityEngine;


namespace PostProcessing.Common
{
	/// <summary>
	/// 筛选专用的资源类型
	/// </summary>
	public enum FilterAssetType
	{
		FilterResourceConfig=0,
		ProductConfig=1,
		Texture2D = 5,
		Shader = 8,

	}
}
