/*
 * Wraps a WeatherSystemControl and exposes part of its date, time, sky and weather values as
 * properties. Getters read the control's fields directly. Most setters clamp the value into a
 * fixed range before writing it, and a few also write related fields, such as rain also setting
 * the overcast amount. The wrapper keeps no state of its own beyond the control reference fixed at
 * construction.
 */
using System;
using UnityEngine;

namespace quadario.Weather.Tenkoku {
    public class WeatherSystemHighLevelControl {
        public WeatherSystemControl weatherSystemControl { get; private set; }

        /// <summary>
        /// Rejecting null here lets every property use weatherSystemControl without its own check.
        /// The private setter keeps the reference fixed afterwards.
        /// </summary>
        public WeatherSystemHighLevelControl(WeatherSystemControl weatherSystemControl) {
            if (weatherSystemControl == null) {
                throw new ArgumentNullException(nameof(weatherSystemControl));
            }
            this.weatherSystemControl = weatherSystemControl;
        }

        public int year {
            get { return weatherSystemControl.currentYear; }
            set { weatherSystemControl.currentYear = Mathf.Clamp(value, -20000, 20000); }
        }
        public int month {
            get { return weatherSystemControl.currentMonth; }
            set { weatherSystemControl.currentMonth = Mathf.Clamp(value, 1, 12); }
        }
        public int day {
            get { return weatherSystemControl.currentDay; }
            // The upper bound comes from tenkokuModule.RecalculateLeapYear for the month and year
            // currently stored, so set month and year before day. If that call returns 28,
            // assigning 31 stores 28. Changing month or year later does not re-clamp a day that is
            // already stored.
            set { weatherSystemControl.currentDay = Mathf.Clamp(value, 1, weatherSystemControl.tenkokuModule.RecalculateLeapYear( month, year)); }
        }
        public int hour {
            get { return weatherSystemControl.currentHour; }
            set { weatherSystemControl.currentHour = Mathf.Clamp(value, 0, 23); }
        }
        public int minute {
            get { return weatherSystemControl.currentMinute; }
            set { weatherSystemControl.currentMinute = Mathf.Clamp(value, 0, 59); }
        }

        /// <summary> 时间流速 </summary>
        public float timeMultiply {
            // Reports 0 while autoTime is off, even if timeCompression still holds a nonzero
            // value, so a read gives the speed only while time advances automatically.
            get { return weatherSystemControl.autoTime ? weatherSystemControl.timeCompression : 0; }
            set {
                // Writing 3000 stores 2000 and turns autoTime on. Writing -5 stores 0 and turns
                // autoTime off, so zero also acts as the pause switch.
                value = Mathf.Clamp(value, 0, 2000);
                weatherSystemControl.autoTime = (value != 0);
                weatherSystemControl.timeCompression = value;
            }
        }

        //纬度
        public float latitude {
            get { return weatherSystemControl.setLatitude; }
            set { weatherSystemControl.setLatitude = Mathf.Clamp(value, -90f, 90f); }
        }
        /// <summary> 天空亮度 </summary>
        public float skyBrightness {
            get { return weatherSystemControl.skyBrightness; }
            set { weatherSystemControl.skyBrightness = Mathf.Clamp(value, 0, 5); }
        }
        /// <summary> 夜晚亮度 </summary>
        public float nightBrightness {
            get { return weatherSystemControl.nightBrightness; }
            set { weatherSystemControl.nightBrightness = Mathf.Clamp01(value); }
        }
        /// <summary> 大气密度 </summary>
        public float skyDensity {
            get { return weatherSystemControl.atmosphereDensity; }
            set { weatherSystemControl.atmosphereDensity = Mathf.Clamp(value, 0, 4); }
        }
        /// <summary> 云 </summary>
        public float cumulus {
            get { return weatherSystemControl.weather_cloudCumulusAmt; }
            set { weatherSystemControl.weather_cloudCumulusAmt = Mathf.Clamp01(value); }
        }
        /// <summary> 湿度 </summary>
        public float humidity {
            get { return weatherSystemControl.weather_humidity; }
            set { weatherSystemControl.weather_humidity = Mathf.Clamp01(value); }
        }
        /// <summary> 下雨 </summary>
        public float rain {
            get { return weatherSystemControl.weather_RainAmt; }
            set {
                weatherSystemControl.weather_RainAmt = Mathf.Clamp01(value);
                // Overcast follows rain. Setting rain to 1.4 stores 1 in both RainAmt and
                // OvercastAmt and resets darkening to 1. Setting rain to 0 therefore also clears
                // any overcast value set elsewhere.
                weatherSystemControl.weather_OvercastAmt = Mathf.Clamp01(value);
                weatherSystemControl.weather_OvercastDarkeningAmt = 1f;
            }
        }
        /// <summary> 下雪 </summary>
        public float snow {
            get { return weatherSystemControl.weather_SnowAmt; }
            set { weatherSystemControl.weather_SnowAmt = Mathf.Clamp01(value); }
        }
        /// <summary> 闪电 </summary>
        public float lightning {
            get { return weatherSystemControl.weather_lightning; }
            set {
                weatherSystemControl.weather_lightning = Mathf.Clamp01(value);
                // Every write resets the lightning range to 120, overriding any range set directly
                // on the control.
                weatherSystemControl.weather_lightningRange = 120f;
            }
        }
        /// <summary> 彩虹 </summary>
        public float rainbow {
            get { return weatherSystemControl.weather_rainbow; }
            set {
                weatherSystemControl.weather_rainbow = Mathf.Clamp01(value);
            }
        }
        /// <summary> 风力 </summary>
        public float windStrength {
            get { return weatherSystemControl.weather_WindAmt; }
            set {
                weatherSystemControl.weather_WindAmt = Mathf.Clamp01(value);
                // Cloud speed is overwritten with the same clamped wind value, so a wind strength
                // of 0.3 also sets cloud speed to 0.3.
                weatherSystemControl.weather_cloudSpeed = Mathf.Clamp01(value);
            }
        }
        /// <summary> 风向 </summary>
        public float windDirection {
            get { return weatherSystemControl.weather_WindDir; }
            set {
                // The value is clamped rather than wrapped: 400 stores 360 and -10 stores 0.
                weatherSystemControl.weather_WindDir = Mathf.Clamp(value, 0f, 360f);
            }
        }
        /// <summary>
        /// This switch and the two after it pass values straight through with no clamping or side
        /// effects.
        /// </summary>
        public bool sunRayBool {
            get {
                return weatherSystemControl.sun_RayBool;
            }
            set {
                weatherSystemControl.sun_RayBool = value;
            }
        }
        public bool nightFill {
            get { return weatherSystemControl.nightFill; }
            set { weatherSystemControl.nightFill = value; }
        }
        public bool cloudEffect {
            get { return weatherSystemControl.cloudEffect; }
            set { weatherSystemControl.cloudEffect = value; }
        }
    }
}
