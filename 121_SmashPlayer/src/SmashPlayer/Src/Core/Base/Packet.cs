/*
 * Decoded unit with timing; Reset marks id and groupID -1, unassigned.
 */
namespace SmashPlayer.Src.Core.Base
{
	public class Packet
	{
		public int id;
		public int groupID;
		public float duration;
		public float pts;

		public virtual void Reset()
		{
			duration = 0;
			pts = 0;
			groupID = -1;
			id = -1;
		}
	}
}
