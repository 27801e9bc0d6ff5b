/*
 * Names the three coordinate axes as a serializable enum, numbered 0 to 2.
 */
using System;
namespace AnimalEditor.IK.Common
{
	[Serializable]
	public enum Axis
	{
		X,
		Y,
		Z
	}
}
