/*
 * Serializable enum naming four limb chains: two arms and two legs.
 */
using System;
namespace AnimalEditor.IK
{
	[Serializable]
	public enum FullBodyBipedChain
	{
		LeftArm,
		RightArm,
		LeftLeg,
		RightLeg
	}
}
