/*
 * Filter is true when a packet ends before seekTimeS; values of zero or less disable it.
 */
namespace SmashPlayer.Src.Core.Base
{
	public class SeekFilter:IPtsFilter
	{
		public double seekTimeS{ get; set;}
		
		public SeekFilter()
		{
			seekTimeS = -1;
		}
		
		public bool Filter(double pts, double duration)
		{
			double temp = pts + duration;
			return seekTimeS > 0 && seekTimeS>temp;
		}
	}

	
}
