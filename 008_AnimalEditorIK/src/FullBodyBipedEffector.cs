/*
 * Serializable enum naming nine effectors: body, shoulders, thighs, hands and feet.
 */
using System;
namespace AnimalEditor.IK
{
	[Serializable]
	public enum FullBodyBipedEffector
	{
		Body,
		LeftShoulder,
		RightShoulder,
		LeftThigh,
		RightThigh,
		LeftHand,
		RightHand,
		LeftFoot,
		RightFoot
	}
}
