using System;

namespace MeldeLor.UI.Calendar
{
    /// <summary>
    /// A named date shown in the calendar, as a text under the day or as a flag on it. Two infos
    /// are the same when date and name match; WithFlag tells which list holds it.
    /// </summary>
    public class DateInfo : IEquatable<DateInfo>
    {
        public int Year { get; set; }
        public int Month { get; set; }
        public int Day { get; set; }
        public string Name { get; set; }
        public bool WithFlag { get; set; }

        public bool Equals(DateInfo other)
        {
            if (ReferenceEquals(other, null)) return false;
            return Year == other.Year && Month == other.Month && Day == other.Day && Name == other.Name;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DateInfo);
        }

        public override int GetHashCode()
        {
            return ((Year * 13 + Month) * 32 + Day) ^ (Name ?? string.Empty).GetHashCode();
        }
    }
}
