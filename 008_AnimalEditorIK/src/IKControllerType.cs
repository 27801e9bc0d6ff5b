/*
 * Lists IK controller kinds; None is first, so it is the default value.
 */
namespace AnimalEditor.IK
{
	public enum IKControllerType
	{
		None,
		LookAtIK,
		LimbIK,
		QuarGrounder,
		MultiGrounder,
		CCDIK,
		AngleLimit
	}
}
