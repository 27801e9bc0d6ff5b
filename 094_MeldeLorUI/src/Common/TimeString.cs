/*
 * Formats the quotient of time over rate as two zero-padded fields, hours then remainder.
 */
namespace MeldeLor.UI.Common
{
    public class TimeString : ITimeString
    {
        public string Format(float time, float rate)
        {
            if (time <= 0 || rate <= 0)
            {
                return "00:00";
            }
            int m = 0, h = 0;
            // For example, 7500/50 gives 150, so h=2, m=30 and "02:30"; non-positive input gives
            // "00:00".
            m = (int)(time / rate);
            if (m >= 60)
            {
                h = m / 60;
                m = m % 60;
            }
            return string.Format("{0:D2}:{1:D2}", h, m);
        }
    }
}
