namespace MeldeLor.UI.Calendar.LunarCalendar
{
    /// <summary>
    /// A Gregorian date.
    /// </summary>
    public class Solar
    {
        public int SolarYear { get; set; }
        public int SolarMonth { get; set; }
        public int SolarDay { get; set; }
    }

    /// <summary>
    /// A Chinese lunar date; Isleap marks a day of the leap month that follows month LunarMonth.
    /// </summary>
    public class Lunar
    {
        public int LunarYear { get; set; }
        public int LunarMonth { get; set; }
        public int LunarDay { get; set; }
        public bool Isleap { get; set; }
    }
}
