/*
 * Lists three size choices; the eraser dialog builds cursor resource paths from their names.
 */
namespace PainterPlugin {
	public enum Size 
	{
		small,
		middle,
		big
	}
}
