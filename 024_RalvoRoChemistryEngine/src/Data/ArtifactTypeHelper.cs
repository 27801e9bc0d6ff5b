/*
 * Maps a PhysicalType onto the ArtifactType of the same name for the four shared states; any other
 * value, including an out-of-range cast integer, yields ArtifactType.Undefined.
 */
namespace RalvoRo.ChemistryEngine.Data
{
	public static class ArtifactTypeHelper
	{
		public static ArtifactType ToArtType(PhysicalType phType)
		{
			switch (phType)
			{
				case PhysicalType.Gas:
					return ArtifactType.Gas;
				case PhysicalType.Liquid:
					return ArtifactType.Liquid;
				case PhysicalType.Solid:
					return ArtifactType.Solid;
				case PhysicalType.Solution:
					return ArtifactType.Solution;
				default:
					return ArtifactType.Undefined;
			}
		}
	}
}
