/*
 * File path and duration of a stream, with a flag for known duration.
 */
namespace SmashPlayer.Src.Core.Base
{
	public class StreamInfo
	{
		public string filePath{ get; set;}
		public bool hasDuration{ get; set;}
		public float durationS{ get; set;}
	}

}
