/*
 * Wraps a WeatherSystemControl and exposes its date, time, latitude and weather settings as
 * clamped, partly rescaled properties, plus snapshots and timed blends between snapshots. Every
 * property access and public method first checks that the control still has a tenkoku module, and
 * throws otherwise. Snapshots are read through the getters and written through the setters, so
 * each setter's clamping and side effects apply to them too. TenkokuPresentationData carries date
 * and time plus weather, while WeatherPresentationData carries weather only. A blend runs as a
 * repeating CoroutineHelper callback that writes an interpolated snapshot each tick. Both blend
 * kinds share one handle, so starting either kind stops whichever blend is running.
 */
using System;
using UnityEngine;
using quadario.Weather.Common;
using quadario.Weather.Tenkoku;

namespace WeatherModule
{
    public class TenkokuPresentationControler
    {
        /// <summary>
        /// All properties read and write this control's fields directly; nothing is cached here.
        /// </summary>
        WeatherSystemControl _weatherSystemControl;
        /// <summary>
        /// Handle of the running blend, or null when none runs.
        /// </summary>
        CoroutineHelper.ICoroutine _tweenTask;

        /// <summary>
        /// Re-evaluated on every call, so the controller becomes invalid if the control's module is
        /// later gone.
        /// </summary>
        public bool isValid {
            get {
                return _weatherSystemControl?.tenkokuModule != null;
            }
        }

        /// <summary>
        /// The module must exist at construction time; after that, validity is checked again on
        /// every use.
        /// </summary>
        public TenkokuPresentationControler(WeatherSystemControl weatherSystemControl)
        {
            if (weatherSystemControl == null)
                throw new ArgumentNullException("weatherSystemControl");
            if (weatherSystemControl.tenkokuModule == null)
                throw new ArgumentException(string.Format("the tenkokuModule of {0} must be exist.", weatherSystemControl), "weatherSystemControl");

            _weatherSystemControl = weatherSystemControl;
        }

        void CheckState()
        {
            if (!isValid)
                throw new InvalidOperationException("tenkoku module is invalid");
        }

        public int year {
            get {
                CheckState();
                return _weatherSystemControl.currentYear;
            }
            set {
                CheckState();
                // This range matches the one GetMonthLength accepts.
                _weatherSystemControl.currentYear = Mathf.Clamp(value, -20000, 20000);
            }
        }

        public int month {
            get {
                CheckState();
                return _weatherSystemControl.currentMonth;
            }

            set {
                CheckState();
                _weatherSystemControl.currentMonth = Mathf.Clamp(value, 1, 12);
            }
        }

        public int day {
            get {
                CheckState();
                return _weatherSystemControl.currentDay;
            }

            set {
                CheckState();
                // The upper bound is the month length for the control's current month and year, so
                // month and year must be set before day. For example, if that call returns 28,
                // setting 31 stores 28.
                _weatherSystemControl.currentDay = Mathf.Clamp(value, 1, _weatherSystemControl.tenkokuModule.RecalculateLeapYear(month, year));
            }
        }

        public int hour {
            get {
                CheckState();
                return _weatherSystemControl.currentHour;
            }

            set {
                CheckState();
                _weatherSystemControl.currentHour = Mathf.Clamp(value, 0, 23);
            }
        }

        public int minute {
            get {
                CheckState();
                return _weatherSystemControl.currentMinute;
            }

            set {
                CheckState();
                _weatherSystemControl.currentMinute = Mathf.Clamp(value, 0, 59);
            }
        }

        public float timeMultiply {
            get {
                CheckState();
                // Reads 0 whenever autoTime is off, whatever timeCompression still holds.
                return _weatherSystemControl.autoTime ? _weatherSystemControl.timeCompression : 0;
            }

            set {
                CheckState();
                // Setting 0 turns autoTime off, and any positive value turns it on. For example,
                // 3000 is clamped to 2000 and stored as timeCompression.
                value = Mathf.Clamp(value, 0, 2000);
                _weatherSystemControl.autoTime = value == 0 ? false : true;
                _weatherSystemControl.timeCompression = value;
            }
        }

        public float latitude {
            get {
                CheckState();
                return _weatherSystemControl.setLatitude;
            }

            set {
                CheckState();
                _weatherSystemControl.setLatitude = Mathf.Clamp(value, -90, 90);
            }
        }

        public float skyBrightness {
            get {
                CheckState();
                // The control holds this value on a 0..5 scale and the property exposes it on
                // 0..1. For example, setting 0.5 stores 2.5, which reads back as 0.5.
                return _weatherSystemControl.skyBrightness / 5.0f;
            }

            set
            {
                CheckState();
                _weatherSystemControl.skyBrightness = Mathf.Clamp01(value) * 5;
            }
        }

        public float nightBrightness {
            get {
                CheckState();
                return _weatherSystemControl.nightBrightness;
            }

            set {
                CheckState();
                _weatherSystemControl.nightBrightness = Mathf.Clamp01(value);
            }
        }

        public float skyDensity {
            get {
                CheckState();
                return _weatherSystemControl.atmosphereDensity / 4.0f;
            }

            set {
                CheckState();
                // The scale here is 0..4: setting 0.25 stores 1, which reads back as 0.25.
                _weatherSystemControl.atmosphereDensity = Mathf.Clamp01(value) * 4;
            }
        }

        public float cumulus {
            get {
                CheckState();
                return _weatherSystemControl.weather_cloudCumulusAmt;
            }

            set {
                CheckState();
                _weatherSystemControl.weather_cloudCumulusAmt = Mathf.Clamp01(value);
            }
        }

        public float overcast {
            get {
                CheckState();
                return _weatherSystemControl.weather_OvercastAmt;
            }

            set {
                CheckState();
                _weatherSystemControl.weather_OvercastAmt = Mathf.Clamp01(value);
                // Mathf.Lerp clamps its factor to 0..1, so volumeAmbDay stays between 0.6 and
                // -0.2. For example, overcast 0.5 gives 0.2.
                _weatherSystemControl.volumeAmbDay = Mathf.Lerp(0.6f, -0.2f, value);   //更新光照代替WeatherSystemControl.OnSetWeatherOvercast的ChangeDayLight
            }
        }

        public float rain {
            get {
                CheckState();
                return _weatherSystemControl.weather_RainAmt;
            }

            set
            {
                CheckState();
                _weatherSystemControl.weather_RainAmt = Mathf.Clamp01(value);
            }
        }

        public float snow {
            get {
                CheckState();
                return _weatherSystemControl.weather_SnowAmt;
            }

            set {
                CheckState();
                _weatherSystemControl.weather_SnowAmt = Mathf.Clamp01(value);
            }
        }

        /// <summary>
        /// lightningRange的默认值给的不对，它是个属性，get自动装载prefab让lightning==0时才能show成功
        /// </summary>
        public float lightning {
            get {
                CheckState();
                return _weatherSystemControl.weather_lightning;
            }

            set {
                CheckState();
                _weatherSystemControl.weather_lightning = Mathf.Clamp01(value);
                // Every write also resets the range to 120, including writes that come from
                // snapshots and blends.
                _weatherSystemControl.weather_lightningRange = 120;
            }
        }

        public float rainbow {
            get {
                CheckState();
                return _weatherSystemControl.weather_rainbow;
            }

            set {
                CheckState();
                _weatherSystemControl.weather_rainbow = Mathf.Clamp01(value);
            }
        }

        public float windStrength {
            get {
                CheckState();
                return _weatherSystemControl.weather_WindAmt;
            }

            set {
                CheckState();
                _weatherSystemControl.weather_WindAmt = Mathf.Clamp01(value);
                // The same clamped value also sets cloud speed.
                _weatherSystemControl.weather_cloudSpeed = Mathf.Clamp01(value);
            }
        }

        public float windDirection {
            get {
                CheckState();
                return _weatherSystemControl.weather_WindDir;
            }

            set {
                CheckState();
                // Out-of-range values are clamped, not wrapped: 370 becomes 360 and -10 becomes 0.
                _weatherSystemControl.weather_WindDir = Mathf.Clamp(value, 0f, 360f);
            }
        }

        public float fog {
            get {
                CheckState();
                return _weatherSystemControl.fogDensity;
            }

            set {
                CheckState();
                // Only fogDensity is read back. The setter derives the other fields from one
                // value, and Lerp clamps it, so 0.5 gives fogAtmosphere 500 and fogDistance 1050.
                _weatherSystemControl.fogAtmosphere = Mathf.Lerp(1000, 0, value);
                _weatherSystemControl.fogDistance = Mathf.Lerp(2000, 100, value);
                _weatherSystemControl.fogDensity = Mathf.Clamp01(value);
                _weatherSystemControl.fogObscurance = Mathf.Clamp01(value);
                _weatherSystemControl.weather_FogAmt = Mathf.Clamp01(value);
            }
        }

        /// <summary>
        /// Out-of-range arguments throw here, unlike the property setters, which clamp.
        /// </summary>
        public int GetMonthLength(int year, int month)
        {
            CheckState();
            if (year < -20000 || year > 20000)
                throw new ArgumentOutOfRangeException("year");
            if (month < 1 || month > 12)
                throw new ArgumentOutOfRangeException("month");
            return _weatherSystemControl.tenkokuModule.RecalculateLeapYear(month, year);
        }

        [Obsolete("请使用GetWeatherData保持纯天气属性获取")]
        public TenkokuPresentationData GetData()
        {
            CheckState();

            // Built through the getters, so values use the exposed scales, and timeMultiply is 0
            // while autoTime is off.
            return new TenkokuPresentationData
            {
                year = year,
                month = month,
                day = day,
                hour = hour,
                minute = minute,
                timeMultiply = timeMultiply,
                latitude = latitude,
                skyBrightness = skyBrightness,
                nightBrightness = nightBrightness,
                skyDensity = skyDensity,
                cumulus = cumulus,
                overcast = overcast,
                rain = rain,
                snow = snow,
                lightning = lightning,
                rainbow = rainbow,
                windStrength = windStrength,
                windDirection = windDirection,
                fog = fog
            };
        }

        public WeatherPresentationData GetWeatherData()
        {
            CheckState();

            return new WeatherPresentationData
            {
                skyBrightness = skyBrightness,
                nightBrightness = nightBrightness,
                skyDensity = skyDensity,
                cumulus = cumulus,
                overcast = overcast,
                rain = rain,
                snow = snow,
                lightning = lightning,
                rainbow = rainbow,
                windStrength = windStrength,
                windDirection = windDirection,
                fog = fog
            };
        }

        [Obsolete("请使用UpdateWeatherData保持纯天气属性更新")]
        public void UpdateData(TenkokuPresentationData data)
        {
            CheckState();
            if (data == null)
                throw new ArgumentNullException("data");

            // Year and month are written before day, so the day clamp uses the new month length.
            year = data.year;
            month = data.month;
            day = data.day;
            hour = data.hour;
            minute = data.minute;
            timeMultiply = data.timeMultiply;
            latitude = data.latitude;
            skyBrightness = data.skyBrightness;
            nightBrightness = data.nightBrightness;
            skyDensity = data.skyDensity;
            cumulus = data.cumulus;
            overcast = data.overcast;
            rain = data.rain;
            snow = data.snow;
            lightning = data.lightning;
            rainbow = data.rainbow;
            windStrength = data.windStrength;
            windDirection = data.windDirection;
            fog = data.fog;
        }

        public void UpdateWeatherData(WeatherPresentationData data)
        {
            CheckState();
            if (data == null)
                throw new ArgumentNullException("data");

            skyBrightness = data.skyBrightness;
            nightBrightness = data.nightBrightness;
            skyDensity = data.skyDensity;
            cumulus = data.cumulus;
            overcast = data.overcast;
            rain = data.rain;
            snow = data.snow;
            lightning = data.lightning;
            rainbow = data.rainbow;
            windStrength = data.windStrength;
            windDirection = data.windDirection;
            fog = data.fog;
        }

        [Obsolete("请使用TweenUpdateWeatherData保持纯天气数据更新")]
        public void TweenUpdateData(TenkokuPresentationData a, TenkokuPresentationData b, float time, TimeLerpType timeLerpType = TimeLerpType.Normal, Action onComplete = null)
        {
            CheckState();
            if (a == null)
                throw new ArgumentNullException("a");
            if (b == null)
                throw new ArgumentNullException("b");

            // A new blend or an immediate update stops any running blend; that earlier blend's
            // onComplete is then not called from here.
            _tweenTask?.Break();
            _tweenTask = null;

            // A time of zero or less applies b at once and calls onComplete synchronously, before
            // this method returns.
            if (time <= 0)
            {
                UpdateData(b);
                if (onComplete != null)
                    onComplete();
            }
            else
            {
                // Cloning lets the caller change a and b afterwards without affecting the running
                // blend.
                a = a.Clone();
                b = b.Clone();
                var elapsed = 0f;
                // One buffer is reused on every tick, and LerpTo overwrites all of its fields.
                var lerpData = new TenkokuPresentationData();
                // The start state is applied immediately, not on the first tick.
                UpdateData(a);
                _tweenTask = CoroutineHelper.Instance.Repeate(() =>
                {
                    // Progress is the elapsed frame time over the duration. For example, with time
                    // 2 and 0.5 s elapsed, t is 0.25.
                    elapsed += Time.deltaTime;
                    if (elapsed >= time)
                    {
                        UpdateData(b);
                        // The handle is cleared before onComplete runs, so a blend started from
                        // onComplete keeps its own handle.
                        _tweenTask = null;
                        if (onComplete != null)
                            onComplete();
                        // Returns true only after b has been applied, and false on every other
                        // tick.
                        return true;
                    }

                    TenkokuPresentationData.LerpTo(a, b, elapsed / time, lerpData, timeLerpType);
                    UpdateData(lerpData);
                    return false;
                }, 0f);
            }
        }

        public void TweenUpdateWeatherData(WeatherPresentationData a, WeatherPresentationData b, float time, Action onComplete = null)
        {
            CheckState();
            if (a == null)
                throw new ArgumentNullException("a");
            if (b == null)
                throw new ArgumentNullException("b");

            // This shares _tweenTask with TweenUpdateData, so it also stops a running full-data
            // blend.
            _tweenTask?.Break();
            _tweenTask = null;

            if (time <= 0)
            {
                UpdateWeatherData(b);
                if (onComplete != null)
                    onComplete();
            }
            else
            {
                a = a.Clone();
                b = b.Clone();
                var elapsed = 0f;
                var lerpData = new WeatherPresentationData();
                UpdateWeatherData(a);
                _tweenTask = CoroutineHelper.Instance.Repeate(() =>
                {
                    elapsed += Time.deltaTime;
                    if (elapsed >= time)
                    {
                        UpdateWeatherData(b);
                        _tweenTask = null;
                        if (onComplete != null)
                            onComplete();
                        return true;
                    }

                    // Unlike the full-data blend, there is no time mode because no date fields are
                    // blended.
                    WeatherPresentationData.LerpTo(a, b, elapsed / time, lerpData);
                    UpdateWeatherData(lerpData);
                    return false;
                }, 0f);
            }
        }
    }
}
