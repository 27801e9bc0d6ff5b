/*
 * A plain mutable snapshot of date, time, latitude and weather values, with no clamping of its
 * own; ranges apply only when the controller writes it. Clone copies every field. Lerp and LerpTo
 * blend two snapshots into a new or a given instance. Date and time blend either as one calendar
 * instant or field by field, depending on TimeLerpType, and every other field blends linearly.
 */
using System;
using UnityEngine;

namespace WeatherModule
{
    [Obsolete("请使用WeatherPresentationData单独表示天气属性")]
    public class TenkokuPresentationData: ICloneable
    {
        /// <summary>
        /// Values are held exactly as assigned, even outside the controller's ranges.
        /// </summary>
        int _year;
        int _month;
        int _day;
        int _hour;
        int _minute;
        float _timeMultiply;
        float _latitude;
        float _skyBrightness;
        float _nightBrightness;
        float _skyDensity;
        float _cumulus;
        float _overcast;
        float _rain;
        float _snow;
        float _lightning;
        float _rainbow;
        float _windStrength;
        float _windDirection;
        float _fog;

        public int year {
            get { return _year; }
            set { _year = value; }
        }

        public int month {
            get { return _month; }
            set { _month = value; }
        }

        public int day {
            get { return _day; }
            set { _day = value; }
        }

        public int hour {
            get { return _hour; }
            set { _hour = value; }
        }

        public int minute {
            get { return _minute; }
            set { _minute = value; }
        }

        public float timeMultiply {
            get { return _timeMultiply; }
            set { _timeMultiply = value; }
        }

        public float latitude {
            get { return _latitude; }
            set { _latitude = value; }
        }


        public float skyBrightness {
            get { return _skyBrightness; }
            set { _skyBrightness = value; }
        }

        public float nightBrightness {
            get { return _nightBrightness; }
            set { _nightBrightness = value; }
        }

        public float skyDensity {
            get { return _skyDensity; }
            set { _skyDensity = value; }
        }

        public float cumulus {
            get { return _cumulus; }
            set { _cumulus = value; }
        }

        public float overcast {
            get { return _overcast; }
            set { _overcast = value; }
        }

        public float rain {
            get { return _rain; }
            set { _rain = value; }
        }

        public float snow {
            get { return _snow; }
            set { _snow = value; }
        }

        public float lightning {
            get { return _lightning; }
            set { _lightning = value; }
        }

        public float rainbow {
            get { return _rainbow; }
            set { _rainbow = value; }
        }

        public float windStrength {
            get { return _windStrength; }
            set { _windStrength = value; }
        }

        public float windDirection {
            get { return _windDirection; }
            set { _windDirection = value; }
        }

        public float fog {
            get { return _fog; }
            set { _fog = value; }
        }

        public TenkokuPresentationData Clone()
        {
            return new TenkokuPresentationData
            {
                _year = _year,
                _month = _month,
                _day = _day,
                _hour = _hour,
                _minute = _minute,
                _timeMultiply = _timeMultiply,
                _latitude = _latitude,
                _skyBrightness = _skyBrightness,
                _nightBrightness = _nightBrightness,
                _skyDensity = _skyDensity,
                _cumulus = _cumulus,
                _overcast = overcast,
                _rain = _rain,
                _snow = _snow,
                _lightning = _lightning,
                _rainbow = _rainbow,
                _windStrength = _windStrength,
                _windDirection = _windDirection,
                _fog = _fog
            };
        }

        /// <summary>
        /// The interface form returns the same typed copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Allocates a new result each call; LerpTo writes into an existing instance instead.
        /// </summary>
        public static TenkokuPresentationData Lerp(TenkokuPresentationData a, TenkokuPresentationData b, float t, TimeLerpType timeLerpType = TimeLerpType.Normal)
        {
            var desc = new TenkokuPresentationData();
            LerpTo(a, b, t, desc, timeLerpType);
            return desc;
        }

        /// <summary>
        /// lerp年月日时分，不用lerp relativeTimeSpan    (外部自己处理)
        /// </summary>
        public static void LerpTo(TenkokuPresentationData a, TenkokuPresentationData b, float t, TenkokuPresentationData desc, TimeLerpType timeLerpType = TimeLerpType.Normal)
        {
            if (a == null)
                throw new ArgumentNullException("a");
            if (b == null)
                throw new ArgumentNullException("b");
            if (desc == null)
                throw new ArgumentNullException("desc");

            switch (timeLerpType)
            {
                case TimeLerpType.Normal:
                    {
                        // Building a DateTime throws for invalid calendar values, such as month 0
                        // or year 0, which includes a snapshot left at its defaults. It also
                        // throws for years outside 1..9999, even though the controller allows
                        // -20000..20000.
                        var am = new System.DateTime(a._year, a._month, a._day, a._hour, a._minute, 0);
                        var an = new System.DateTime(b._year, b._month, b._day, b._hour, b._minute, 0);
                        // Ticks are interpolated as one instant, so carries across units work:
                        // 23:00 to 01:00 the next day gives 00:00 at t 0.5. Here t is not clamped.
                        long v = am.Ticks + (long)((double)(an.Ticks - am.Ticks) * t);
                        var nextTime = new System.DateTime(v);
                        desc._year = nextTime.Year;
                        desc._month = nextTime.Month;
                        desc._day = nextTime.Day;
                        desc._hour = nextTime.Hour;
                        desc._minute = nextTime.Minute;
                        break;
                    }
                case TimeLerpType.PreSpan:
                    {
                        // Each field is interpolated on its own with no carry, and 0.01 is added
                        // before flooring. From 10:50 to 11:10, t 0.5 gives hour 10 and minute 30,
                        // so 10:30 rather than 11:00. Any other TimeLerpType leaves desc's date
                        // fields unchanged.
                        desc._year = Mathf.FloorToInt(Mathf.Lerp(a._year, b._year, t) + 0.01f);
                        desc._month = Mathf.FloorToInt(Mathf.Lerp(a._month, b._month, t) + 0.01f);
                        desc._day = Mathf.FloorToInt(Mathf.Lerp(a._day, b._day, t) + 0.01f);
                        desc._hour = Mathf.FloorToInt(Mathf.Lerp(a._hour, b._hour, t) + 0.01f);
                        desc._minute = Mathf.FloorToInt(Mathf.Lerp(a._minute, b._minute, t) + 0.01f);
                        break;
                    }

            }
            // Mathf.Lerp clamps t to 0..1. Direction blends numerically, so 350 to 10 passes
            // through 180.
            desc._timeMultiply = Mathf.Lerp(a._timeMultiply, b._timeMultiply, t);
            desc._latitude = Mathf.Lerp(a._latitude, b._latitude, t);
            desc._skyBrightness = Mathf.Lerp(a._skyBrightness, b._skyBrightness, t);
            desc._nightBrightness = Mathf.Lerp(a._nightBrightness, b._nightBrightness, t);
            desc._skyDensity = Mathf.Lerp(a._skyDensity, b._skyDensity, t);
            desc._cumulus = Mathf.Lerp(a._cumulus, b._cumulus, t);
            desc._overcast = Mathf.Lerp(a._overcast, b._overcast, t);
            desc._rain = Mathf.Lerp(a._rain, b._rain, t);
            desc._snow = Mathf.Lerp(a._snow, b._snow, t);
            desc._lightning = Mathf.Lerp(a._lightning, b._lightning, t);
            desc._rainbow = Mathf.Lerp(a._rainbow, b._rainbow, t);
            desc._windStrength = Mathf.Lerp(a._windStrength, b._windStrength, t);
            desc._windDirection = Mathf.Lerp(a._windDirection, b._windDirection, t);
            desc._fog = Mathf.Lerp(a._fog, b._fog, t);
        }
    }
}
