namespace PriviZo.Common
{
    public static class Helper
    {
        /// <summary>Whole seconds as mm:ss (minutes uncapped), e.g. 65.9 gives "01:05"; 0 or less gives "00:00".</summary>
        public static string GetTimeString(float seconds)
        {
            var s = seconds <= 0 ? 0 : (int) seconds;
            return string.Format("{0:D2}:{1:D2}", s / 60, s % 60);
        }
    }
}
