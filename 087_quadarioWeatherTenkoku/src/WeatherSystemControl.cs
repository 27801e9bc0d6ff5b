/*
 * Wraps a TenkokuModule so callers can read and write its time, location, sky, weather and sound
 * settings through one object, and moves whole presets into and out of it as WeatherSystemData.
 * Most properties forward to the module field of the same name. Many setters first clamp the
 * incoming value into a fixed inclusive range, while flags, colors, gradients and curves pass
 * through unchanged. UpdateData copies a preset into the module field by field and then sets a
 * global shader float. GetData builds a fresh preset from the module's current values.
 * UpdateByJsonPath loads a preset from a JSON file and decides whether to apply it by comparing
 * resource GUIDs against the one held here, which is the only state besides the module reference,
 * the preset name and version, and a few string properties that live on this object alone.
 */
using System;
using Tenkoku.Core;
using UnityEngine;
using quadario.Weather.Common;


namespace quadario.Weather.Tenkoku
{
    public class WeatherSystemControl : IWeatherControl<WeatherSystemData>, IWeatherControl
    {
        /// <summary>
        /// The wrapped module. Only the constructor assigns it. Every forwarding property,
        /// UpdateData and GetData dereference it without a check, so it must stay non-null for the
        /// life of this object. All the state these members expose actually lives there, not here.
        /// </summary>
        TenkokuModule _tenkokuModule = null;
        /// <summary>
        /// Name of the last preset applied by UpdateData, starting empty. It lives only on this
        /// wrapper and goes back out unchanged in GetData, so a snapshot taken before any preset is
        /// applied carries an empty name.
        /// </summary>
        private string _curName = "";
        /// <summary>
        /// Version string of the last applied preset, handled exactly like the name: written by
        /// UpdateData, read by GetData, never passed to the module.
        /// </summary>
        private string _curVersion = "";
        /// <summary>
        /// Resource GUID this wrapper treats as current. It begins as the module's tenkokuResId,
        /// and UpdateData overwrites it with each applied preset's resourceGUID. UpdateByJsonPath
        /// compares incoming files against it, so applying a preset for another resource changes
        /// which later files count as matching.
        /// </summary>
        private string _resGUID = "";

        /// <summary>
        /// Reads tenkokuResId immediately, so a null module throws a NullReferenceException here
        /// rather than on some later property access. The GUID string is taken once and does not
        /// follow later reassignments of tenkokuResId on the module.
        /// </summary>
        public WeatherSystemControl(TenkokuModule tenkokuModule)
        {
            _tenkokuModule = tenkokuModule;
            _resGUID = _tenkokuModule.tenkokuResId;
        }

        /// <summary>
        /// Hands out the wrapped module for settings this class does not forward. Writes made
        /// through it skip every clamp below, and GetData will report them exactly as they were
        /// written.
        /// </summary>
        public TenkokuModule tenkokuModule
        {
            get
            {
                return _tenkokuModule;
            }
        }

        /// <summary>
        /// Years are clamped to the inclusive range -20000..20000 before being forwarded. For
        /// example, 25000 is stored as 20000, -30000 as -20000, and 500 passes through. This setter
        /// does not revisit currentDay, so a day already stored is left alone when the year
        /// changes.
        /// </summary>
        public int currentYear
        {
            get
            {
                return _tenkokuModule.currentYear;
            }
            set
            {
                // This is the clamp pattern most setters repeat: an upper test, then a lower test
                // in an else-if. At most one bound applies and both bounds are inclusive, so
                // exactly 20000 is kept. Out-of-range input is clamped, never wrapped or rejected,
                // and no exception is thrown.
                if (value > 20000)
                    value = 20000;
                else if (value < -20000)
                    value = -20000;
                _tenkokuModule.currentYear = value;
            }
        }

        /// <summary>
        /// 太阳光线可见
        /// </summary>
        public bool sun_RayBool
        {
            get
            {
                return _tenkokuModule.sun_RayBool;
            }
            // Flags like this one are forwarded without any check. UpdateData writes this flag,
            // cloudEffect and nightFill near its end, after the volumes, rather than in the order
            // they are declared here.
            set
            {
                _tenkokuModule.sun_RayBool = value;
            }
        }

        /// <summary>
        /// 夜间补光
        /// </summary>
        public bool nightFill
        {
            get
            {
                return _tenkokuModule.nightFill;
            }
            // Plain pass-through with no copy stored on this wrapper, so the getter reports
            // whatever the module holds at the moment of reading.
            set
            {
                _tenkokuModule.nightFill = value;
            }
        }

        /// <summary>
        /// 云效
        /// </summary>
        public bool cloudEffect
        {
            get
            {
                return _tenkokuModule.cloudEffect;
            }
            // Same pass-through as nightFill. It takes part in both the UpdateData copy and the
            // GetData snapshot.
            set
            {
                _tenkokuModule.cloudEffect = value;
            }
        }

        /// <summary>
        /// Months are clamped to 1..12, so 0 becomes 1 and 13 becomes 12; nothing rolls over into
        /// the year. The currentDay setter reads the module's month, so when changing both, set the
        /// month before the day.
        /// </summary>
        public int currentMonth
        {
            get
            {
                return _tenkokuModule.currentMonth;
            }
            set
            {
                if (value > 12)
                    value = 12;
                else if (value < 1)
                    value = 1;
                _tenkokuModule.currentMonth = value;
            }
        }

        /// <summary>
        /// The day setter applies two caps in turn. The first clamps into 1..31. The second lowers
        /// the result to whatever RecalculateLeapYear returns for the module's current month and
        /// year, and it never raises the value.
        /// </summary>
        public int currentDay
        {
            get
            {
                return _tenkokuModule.currentDay;
            }
            set
            {
                if (value > 31)
                    value = 31;
                else if (value < 1)
                    value = 1;
                // RecalculateLeapYear is called twice with the same arguments, once for the test
                // and once for the value. Example: if it returns 28 for the stored month and year,
                // an input of 31 survives the first cap and is then cut to 28, while 15 passes
                // unchanged. Because month and year are read from the module at this moment,
                // changing them afterwards does not re-cap the stored day.
                value = value > _tenkokuModule.RecalculateLeapYear(_tenkokuModule.currentMonth, _tenkokuModule.currentYear) ?
                    _tenkokuModule.RecalculateLeapYear(_tenkokuModule.currentMonth, _tenkokuModule.currentYear) : value;
                _tenkokuModule.currentDay = value;
            }
        }

        /// <summary>
        /// Hours are clamped to 0..23. An input of 24 is stored as 23 rather than rolling into the
        /// next day, and -1 becomes 0.
        /// </summary>
        public int currentHour
        {
            get
            {
                return _tenkokuModule.currentHour;
            }
            set
            {
                if (value > 23)
                    value = 23;
                else if (value < 0)
                    value = 0;

                _tenkokuModule.currentHour = value;
            }
        }

        /// <summary>
        /// Minutes are clamped to 0..59 with no carry into the hour. An input of 75 becomes 59, not
        /// one hour and fifteen minutes.
        /// </summary>
        public int currentMinute
        {
            get
            {
                return _tenkokuModule.currentMinute;
            }
            set
            {
                if (value > 59)
                    value = 59;
                else if (value < 0)
                    value = 0;

                _tenkokuModule.currentMinute = value;
            }
        }

        /// <summary>
        /// Seconds follow the same 0..59 clamp as minutes, again without carrying into the next
        /// minute; 60 becomes 59.
        /// </summary>
        public int currentSecond
        {
            get
            {
                return _tenkokuModule.currentSecond;
            }
            set
            {
                if (value > 59)
                    value = 59;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.currentSecond = value;
            }
        }

        /// <summary>
        /// Set the latitude of location you are setting, North = Positive, South = Negative
        /// </summary>
        public float setLatitude
        {
            get
            {
                return _tenkokuModule.setLatitude;
            }
            // Latitude is clamped to -90..90 degrees, so 95.5 becomes 90. Like every float clamp
            // in this class, a NaN input fails both comparisons and is forwarded unchanged.
            set
            {
                if (value > 90)
                    value = 90;
                else if (value < -90)
                    value = -90;
                _tenkokuModule.setLatitude = value;
            }
        }

        /// <summary>
        /// Set the longitude of location you are setting, East = Positive, West = Negative
        /// </summary>
        public float setLongitude
        {
            get
            {
                return _tenkokuModule.setLongitude;
            }
            // Longitude is clamped to -180..180 degrees, so -200 becomes -180 rather than wrapping
            // round to 160. Both end values are kept as distinct stored numbers.
            set
            {
                if (value > 180)
                    value = 180;
                else if (value < -180)
                    value = -180;
                    
                _tenkokuModule.setLongitude = value;
            }
        }

        /// <summary>
        /// The time-zone offset is a whole number of hours clamped to -14..14, so 15 becomes 14.
        /// Fractional offsets cannot be expressed through this int property.
        /// </summary>
        public int setTZOffset
        {
            get
            {
                return _tenkokuModule.setTZOffset;
            }
            set
            {
                if (value > 14)
                    value = 14;
                else if (value < -14)
                    value = -14;

                _tenkokuModule.setTZOffset = value;
            }
        }

        /// <summary>
        /// Daylight-saving flag forwarded as is. Nothing here adjusts the hour or the offset when
        /// it changes.
        /// </summary>
        public bool enableDST
        {
            get
            {
                return _tenkokuModule.enableDST;
            }
            set
            {
                _tenkokuModule.enableDST = value;
            }
        }

        /// <summary>
        /// autoTimeSync and autoDateSync are independent flags. Setting one does not touch the
        /// other or any of the date and time fields above.
        /// </summary>
        public bool autoTimeSync
        {
            get
            {
                return _tenkokuModule.autoTimeSync;
            }
            set
            {
                _tenkokuModule.autoTimeSync = value;
            }
        }

        /// <summary>
        /// Pass-through like autoTimeSync; both are copied by UpdateData and captured by GetData.
        /// </summary>
        public bool autoDateSync
        {
            get
            {
                return _tenkokuModule.autoDateSync;
            }
            set
            {
                _tenkokuModule.autoDateSync = value;
            }
        }

        /// <summary>
        /// Writes the same value to both autoTime and useAutoTime, keeping the two module flags in
        /// step. UpdateData does the same. GetData captures only autoTime, so a saved preset
        /// depends on the two being equal when it is reloaded.
        /// </summary>
        public bool autoTime
        {
            get
            {
                return _tenkokuModule.autoTime;
            }
            set
            {
                _tenkokuModule.autoTime = value;
                _tenkokuModule.useAutoTime = value;
            }
        }

        /// <summary>
        /// No clamp here: any float, including zero or a negative, goes to the module unchanged.
        /// </summary>
        public float timeCompression
        {
            get
            {
                return _tenkokuModule.timeCompression;
            }
            set
            {
                _tenkokuModule.timeCompression = value;
            }
        }

        /// <summary>
        /// The setter forwards any curve, even null or one with no keys. UpdateData, by contrast,
        /// keeps the module's existing curve in those cases.
        /// </summary>
        public AnimationCurve timeCurves
        {
            get
            {
                return _tenkokuModule.timeCurves;
            }
            set
            {
                _tenkokuModule.timeCurves = value;
            }
        }

        /// <summary>
        /// Index clamped to 0..1, so 2 becomes 1 and -1 becomes 0.
        /// </summary>
        public int cameraTypeIndex
        {
            get
            {
                return _tenkokuModule.cameraTypeIndex;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.cameraTypeIndex = value;
            }
        }

        /// <summary>
        /// Forwarded as a reference without a null check. UpdateData likewise writes the preset's
        /// camera even when it is null.
        /// </summary>
        public Transform manualCamera
        {
            get
            {
                return _tenkokuModule.manualCamera;
            }
            set
            {
                _tenkokuModule.manualCamera = value;
            }
        }

        /// <summary>
        /// The layer number is passed through unclamped; no range is enforced here.
        /// </summary>
        public int lightLayer
        {
            get
            {
                return _tenkokuModule.lightLayer;
            }
            set
            {
                _tenkokuModule.lightLayer = value;
            }
        }

        /// <summary>
        /// Index clamped to 0..2, so any larger value selects 2 and any negative selects 0.
        /// </summary>
        public int ambientTypeIndex
        {
            get
            {
                return _tenkokuModule.ambientTypeIndex;
            }
            set
            {
                if (value > 2)
                    value = 2;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.ambientTypeIndex = value;
            }
        }

        public bool enableProbe
        {
            get
            {
                return _tenkokuModule.enableProbe;
            }
            set
            {
                _tenkokuModule.enableProbe = value;
            }
        }

        /// <summary>
        /// Forwarded without a range check, so zero or negative rates reach the module as given.
        /// </summary>
        public float reflectionProbeFPS
        {
            get
            {
                return _tenkokuModule.reflectionProbeFPS;
            }
            set
            {
                _tenkokuModule.reflectionProbeFPS = value;
            }
        }

        /// <summary>
        /// Rotation is clamped to 0..359, not wrapped: 360 becomes 359 and -10 becomes 0, not 350.
        /// Because this is a float, a value such as 359.5 is also pulled down to 359. The moon,
        /// star and galaxy position setters and the wind and lightning direction setters follow the
        /// same rule.
        /// </summary>
        public float setRotation
        {
            get
            {
                return _tenkokuModule.setRotation;
            }
            set
            {
                if (value > 359)
                    value = 359;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.setRotation = value;
            }
        }

        /// <summary>
        /// Clamped to 0..90, so negative heights become 0 and 120 becomes 90.
        /// </summary>
        public float minimumHeight
        {
            get
            {
                return _tenkokuModule.minimumHeight;
            }
            set
            {
                if (value > 90)
                    value = 90;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.minimumHeight = value;
            }
        }

        /// <summary>
        /// The rendering flags from here through useLegacyClouds are plain pass-throughs. This
        /// class sets up no link between them.
        /// </summary>
        public bool allowMultiLights
        {
            get
            {
                return _tenkokuModule.allowMultiLights;
            }
            set
            {
                _tenkokuModule.allowMultiLights = value;
            }
        }

        public bool useAutoFX
        {
            get
            {
                return _tenkokuModule.useAutoFX;
            }
            set
            {
                _tenkokuModule.useAutoFX = value;
            }
        }

        public bool disableMSA
        {
            get
            {
                return _tenkokuModule.disableMSA;
            }
            set
            {
                _tenkokuModule.disableMSA = value;
            }
        }

        public bool useTemporalAliasing
        {
            get
            {
                return _tenkokuModule.useTemporalAliasing;
            }
            set
            {
                _tenkokuModule.useTemporalAliasing = value;
            }
        }

        public bool useFSAliasing
        {
            get
            {
                return _tenkokuModule.useFSAliasing;
            }
            set
            {
                _tenkokuModule.useFSAliasing = value;
            }
        }

        public bool cloudLinkToTime
        {
            get
            {
                return _tenkokuModule.cloudLinkToTime;
            }
            set
            {
                _tenkokuModule.cloudLinkToTime = value;
            }
        }

        public bool useLegacyClouds
        {
            get
            {
                return _tenkokuModule.useLegacyClouds;
            }
            set
            {
                _tenkokuModule.useLegacyClouds = value;
            }
        }

        /// <summary>
        /// Quality is clamped to 0.25..2, so the lower bound keeps it above zero: 0.1 and 0 both
        /// become 0.25, and 3 becomes 2.
        /// </summary>
        public float cloudQuality
        {
            get
            {
                return _tenkokuModule.cloudQuality;
            }
            set
            {
                if (value > 2)
                    value = 2;
                else if (value < 0.25f)
                    value = 0.25f;
                _tenkokuModule.cloudQuality = value;
            }
        }

        /// <summary>
        /// Frequency is clamped to 0.1..3, so 0 becomes 0.1 and 5 becomes 3.
        /// </summary>
        public float cloudFreq
        {
            get
            {
                return _tenkokuModule.cloudFreq;
            }
            set
            {
                if (value > 3)
                    value = 3;
                else if (value < 0.1f)
                    value = 0.1f;
                _tenkokuModule.cloudFreq = value;
            }
        }

        /// <summary>
        /// Detail shares the 0.1..3 range of cloudFreq and never reaches zero.
        /// </summary>
        public float cloudDetail
        {
            get
            {
                return _tenkokuModule.cloudDetail;
            }
            set
            {
                if (value > 3)
                    value = 3;
                else if (value < 0.1f)
                    value = 0.1f;
                _tenkokuModule.cloudDetail = value;
            }
        }

        /// <summary>
        /// Clamped to 0.01..2, so a request for zero is stored as 0.01.
        /// </summary>
        public float precipQuality
        {
            get
            {
                return _tenkokuModule.precipQuality;
            }
            set
            {
                if (value > 2)
                    value = 2;
                else if (value < 0.01f)
                    value = 0.01f;
                _tenkokuModule.precipQuality = value;
            }
        }

        /// <summary>
        /// 是否启用自动时间
        /// </summary>
        public bool enableAutoAdvance
        {
            get
            {
                return _tenkokuModule.enableAutoAdvance;
            }
            // Pass-through flag. Nothing here starts or stops the clock or touches systemTime when
            // it changes.
            set
            {
                _tenkokuModule.enableAutoAdvance = value;
            }
        }

        /// <summary>
        /// Forwarded unclamped. No relation to the date and time fields is enforced by this class.
        /// </summary>
        public float systemTime
        {
            get
            {
                return _tenkokuModule.systemTime;
            }
            set
            {
                _tenkokuModule.systemTime = value;
            }
        }

        public Gradient temperatureGradient
        {
            get
            {
                return _tenkokuModule.temperatureGradient;
            }
            // This setter forwards null without a check, as every gradient setter in this class
            // does.
            set
            {
                _tenkokuModule.temperatureGradient = value;
            }
        }

        public Color32 colorOverlay
        {
            get
            {
                return _tenkokuModule.colorOverlay;
            }
            // Color32 is a struct, so each color setter passes a copy. Changing a local Color32
            // after assigning it has no effect on the module.
            set
            {
                _tenkokuModule.colorOverlay = value;
            }
        }

        public Color32 colorSky
        {
            get
            {
                return _tenkokuModule.colorSky;
            }
            set
            {
                _tenkokuModule.colorSky = value;
            }
        }

        public Color32 colorSkyboxMie
        {
            get
            {
                return _tenkokuModule.colorSkyboxMie;
            }
            set
            {
                _tenkokuModule.colorSkyboxMie = value;
            }
        }

        public Color32 colorSkyboxGround
        {
            get
            {
                return _tenkokuModule.colorSkyboxGround;
            }
            set
            {
                _tenkokuModule.colorSkyboxGround = value;
            }
        }

        public Color32 colorFog
        {
            get
            {
                return _tenkokuModule.colorFog;
            }
            set
            {
                _tenkokuModule.colorFog = value;
            }
        }

        public Color32 lightningColor
        {
            get
            {
                return _tenkokuModule.lightningColor;
            }
            set
            {
                _tenkokuModule.lightningColor = value;
            }
        }

        /// <summary>
        /// 月亮地平面颜色
        /// </summary>
        public Color32 moonHorizColor
        {
            get
            {
                return _tenkokuModule.moonHorizColor;
            }
            set
            {
                _tenkokuModule.moonHorizColor = value;
            }
        }

        public Color32 colorAmbient
        {
            get
            {
                return _tenkokuModule.colorAmbient;
            }
            set
            {
                _tenkokuModule.colorAmbient = value;
            }
        }

        /// <summary>
        /// Day ambient amount is clamped to 0..5, while the night amount below allows up to 25. For
        /// example, 7 becomes 5 here but would be kept as the night amount.
        /// </summary>
        public float ambientDayAmt
        {
            get
            {
                return _tenkokuModule.ambientDayAmt;
            }
            set
            {
                if (value > 5f)
                    value = 5;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.ambientDayAmt = value;
            }
        }

        /// <summary>
        /// Clamped to 0..25; negatives become 0 and 30 becomes 25.
        /// </summary>
        public float ambientNightAmt
        {
            get
            {
                return _tenkokuModule.ambientNightAmt;
            }
            set
            {
                if (value > 25f)
                    value = 25;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.ambientNightAmt = value;
            }
        }

        /// <summary>
        /// 是否启用环境光
        /// </summary>
        public bool useAmbient
        {
            get
            {
                return _tenkokuModule.useAmbient;
            }
            set
            {
                _tenkokuModule.useAmbient = value;
            }
        }

        /// <summary>
        /// 阴天调整环境光
        /// </summary>
        public bool adjustOvercastAmbient
        {
            get
            {
                return _tenkokuModule.adjustOvercastAmbient;
            }
            set
            {
                _tenkokuModule.adjustOvercastAmbient = value;
            }
        }

        /// <summary>
        /// Index clamped to 0..1.
        /// </summary>
        public int colorTypeIndex
        {
            get
            {
                return _tenkokuModule.colorTypeIndex;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.colorTypeIndex = value;
            }
        }

        /// <summary>
        /// Auto-property held on this wrapper alone. It is not forwarded to the module, and neither
        /// UpdateData nor GetData reads or writes it. The galaxy texture, flare and audio name
        /// properties below behave the same way.
        /// </summary>
        public string colorRamp
        {
            get;
            set;
        }

        /// <summary>
        /// The gradient setters from here to ambLightGradient forward their value, null included,
        /// with no check. UpdateData writes the preset's gradients the same way.
        /// </summary>
        public Gradient cloudGradient
        {
            get
            {
                return _tenkokuModule.cloudGradient;
            }
            set
            {
                _tenkokuModule.cloudGradient = value;
            }
        }

        public Gradient cloudAmbGradient
        {
            get
            {
                return _tenkokuModule.cloudAmbGradient;
            }
            set
            {
                _tenkokuModule.cloudAmbGradient = value;
            }
        }

        public Gradient sunGradient
        {
            get
            {
                return _tenkokuModule.sunGradient;
            }
            set
            {
                _tenkokuModule.sunGradient = value;
            }
        }

        public Gradient horizGradient
        {
            get
            {
                return _tenkokuModule.horizGradient;
            }
            set
            {
                _tenkokuModule.horizGradient = value;
            }
        }

        public Gradient skyGradient
        {
            get
            {
                return _tenkokuModule.skyGradient;
            }
            set
            {
                _tenkokuModule.skyGradient = value;
            }
        }

        public Gradient ambColorGradient
        {
            get
            {
                return _tenkokuModule.ambColorGradient;
            }
            set
            {
                _tenkokuModule.ambColorGradient = value;
            }
        }

        public Gradient moonGradient
        {
            get
            {
                return _tenkokuModule.moonGradient;
            }
            set
            {
                _tenkokuModule.moonGradient = value;
            }
        }

        public Gradient ambDayGradient
        {
            get
            {
                return _tenkokuModule.ambDayGradient;
            }
            set
            {
                _tenkokuModule.ambDayGradient = value;
            }
        }

        public Gradient ambLightGradient
        {
            get
            {
                return _tenkokuModule.ambLightGradient;
            }
            set
            {
                _tenkokuModule.ambLightGradient = value;
            }
        }

        /// <summary>
        /// Index clamped to 0..2.
        /// </summary>
        public int sunTypeIndex
        {
            get
            {
                return _tenkokuModule.sunTypeIndex;
            }
            set
            {
                if (value > 2)
                    value = 2;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.sunTypeIndex = value;
            }
        }

        /// <summary>
        /// Brightness clamped to 0..5. skyBrightness and moonBright use the same range, while the
        /// saturation setters are held to 0..1.
        /// </summary>
        public float sunBright
        {
            get
            {
                return _tenkokuModule.sunBright;
            }
            set
            {
                if (value > 5f)
                    value = 5;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.sunBright = value;
            }
        }

        /// <summary>
        /// Saturation clamped to 0..1; 1.4 becomes 1.
        /// </summary>
        public float sunSat
        {
            get
            {
                return _tenkokuModule.sunSat;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.sunSat = value;
            }
        }

        public float skyBrightness
        {
            get
            {
                return _tenkokuModule.skyBrightness;
            }
            set
            {
                if (value > 5f)
                    value = 5;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.skyBrightness = value;
            }
        }

        /// <summary>
        /// Mie amount clamped to 0..2. mieMnAmount below uses the same range.
        /// </summary>
        public float mieAmount
        {
            get
            {
                return _tenkokuModule.mieAmount;
            }
            set
            {
                if (value > 2)
                    value = 2;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.mieAmount = value;
            }
        }

        /// <summary>
        /// Size clamped to the narrow band 0.005..0.1: 0.2 becomes 0.1 and 0.001 becomes 0.005, so
        /// it never reaches zero. moonSize follows the same band.
        /// </summary>
        public float sunSize
        {
            get
            {
                return _tenkokuModule.sunSize;
            }
            set
            {
                if (value > 0.1f)
                    value = 0.1f;
                else if (value < 0.005f)
                    value = 0.005f;
                _tenkokuModule.sunSize = value;
            }
        }

        /// <summary>
        /// Index clamped to 0..2, as for the sun type.
        /// </summary>
        public int moonTypeIndex
        {
            get
            {
                return _tenkokuModule.moonTypeIndex;
            }
            set
            {
                if (value > 2)
                    value = 2;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.moonTypeIndex = value;
            }
        }

        public float moonBright
        {
            get
            {
                return _tenkokuModule.moonBright;
            }
            // Moon brightness uses the same 0..5 clamp as sunBright.
            set
            {
                if (value > 5f)
                    value = 5;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.moonBright = value;
            }
        }

        public float moonSat
        {
            get
            {
                return _tenkokuModule.moonSat;
            }
            // Saturation clamped to 0..1, like sunSat.
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.moonSat = value;
            }
        }

        /// <summary>
        /// Clamped to 0..1, a much tighter ceiling than the 0..5 of the sun and moon brightness.
        /// </summary>
        public float nightBrightness
        {
            get
            {
                return _tenkokuModule.nightBrightness;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.nightBrightness = value;
            }
        }

        public float mieMnAmount
        {
            get
            {
                return _tenkokuModule.mieMnAmount;
            }
            // Same 0..2 clamp as mieAmount.
            set
            {
                if (value > 2)
                    value = 2;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.mieMnAmount = value;
            }
        }

        public float moonSize
        {
            get
            {
                return _tenkokuModule.moonSize;
            }
            set
            {
                if (value > 0.1f)
                    value = 0.1f;
                else if (value < 0.005f)
                    value = 0.005f;
                _tenkokuModule.moonSize = value;
            }
        }

        /// <summary>
        /// Position clamped to 0..359 without wrapping; 400 becomes 359.
        /// </summary>
        public float moonPos
        {
            get
            {
                return _tenkokuModule.moonPos;
            }
            set
            {
                if (value > 359)
                    value = 359;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.moonPos = value;
            }
        }

        //Stars
        public int starTypeIndex
        {
            get
            {
                return _tenkokuModule.starTypeIndex;
            }
            // Star type index clamped to 0..2.
            set
            {
                if (value > 2)
                    value = 2;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.starTypeIndex = value;
            }
        }

        /// <summary>
        /// Star and planet intensity share the 0..2 clamp.
        /// </summary>
        public float starIntensity
        {
            get
            {
                return _tenkokuModule.starIntensity;
            }
            set
            {
                if (value > 2)
                    value = 2;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.starIntensity = value;
            }
        }

        public float planetIntensity
        {
            get
            {
                return _tenkokuModule.planetIntensity;
            }
            set
            {
                if (value > 2)
                    value = 2;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.planetIntensity = value;
            }
        }

        /// <summary>
        /// Position clamped to 0..359, the same rule as moonPos.
        /// </summary>
        public float starPos
        {
            get
            {
                return _tenkokuModule.starPos;
            }
            set
            {
                if (value > 359)
                    value = 359;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.starPos = value;
            }
        }

        /// <summary>
        /// Aurora type index is clamped to 0..1, a narrower range than the 0..2 of the sun, moon,
        /// star and galaxy type indices.
        /// </summary>
        public int auroraTypeIndex
        {
            get
            {
                return _tenkokuModule.auroraTypeIndex;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.auroraTypeIndex = value;
            }
        }

        /// <summary>
        /// Clamped to 0..90. Unlike setLatitude, a negative value such as -60 becomes 0 rather than
        /// being kept.
        /// </summary>
        public float auroraLatitude
        {
            get
            {
                return _tenkokuModule.auroraLatitude;
            }
            set
            {
                if (value > 90)
                    value = 90;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.auroraLatitude = value;
            }
        }

        /// <summary>
        /// Intensity is held to 0..1, while auroraSpeed below allows 0..2.
        /// </summary>
        public float auroraIntensity
        {
            get
            {
                return _tenkokuModule.auroraIntensity;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.auroraIntensity = value;
            }
        }

        public float auroraSpeed
        {
            get
            {
                return _tenkokuModule.auroraSpeed;
            }
            set
            {
                if (value > 2)
                    value = 2;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.auroraSpeed = value;
            }
        }

        /// <summary>
        /// Galaxy type, intensity and texture index all clamp to 0..2, and the galaxy position to
        /// 0..359.
        /// </summary>
        public int galaxyTypeIndex
        {
            get
            {
                return _tenkokuModule.galaxyTypeIndex;
            }
            set
            {
                if (value > 2)
                    value = 2;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.galaxyTypeIndex = value;
            }
        }

        public float galaxyIntensity
        {
            get
            {
                return _tenkokuModule.galaxyIntensity;
            }
            set
            {
                if (value > 2)
                    value = 2;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.galaxyIntensity = value;
            }
        }

        public float galaxyPos
        {
            get
            {
                return _tenkokuModule.galaxyPos;
            }
            set
            {
                if (value > 359)
                    value = 359;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.galaxyPos = value;
            }
        }

        public int galaxyTexIndex
        {
            get
            {
                return _tenkokuModule.galaxyTexIndex;
            }
            // Texture index clamped to 0..2. This is the galaxy texture value that reaches the
            // module, since galaxyTex and galaxyCubeTex stay on this wrapper.
            set
            {
                if (value > 2)
                    value = 2;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.galaxyTexIndex = value;
            }
        }

        /// <summary>
        /// Stored on this wrapper only, like colorRamp.
        /// </summary>
        public string galaxyTex
        {
            get;
            set;
        }

        public string galaxyCubeTex
        {
            get;
            set;
        }

        /// <summary>
        /// Atmosphere model index clamped to 0..1.
        /// </summary>
        public int atmosphereModelTypeIndex
        {
            get
            {
                return _tenkokuModule.atmosphereModelTypeIndex;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.atmosphereModelTypeIndex = value;
            }
        }

        /// <summary>
        /// Density clamped to 0.5..4, so it never drops below 0.5: 0 becomes 0.5 and 5 becomes 4.
        /// </summary>
        public float atmosphereDensity
        {
            get
            {
                return _tenkokuModule.atmosphereDensity;
            }
            set
            {
                if (value > 4)
                    value = 4;
                else if (value < 0.5f)
                    value = 0.5f;
                _tenkokuModule.atmosphereDensity = value;
            }
        }

        /// <summary>
        /// Horizon density clamped to 0..6, while its height below is held to 0..1.
        /// </summary>
        public float horizonDensity
        {
            get
            {
                return _tenkokuModule.horizonDensity;
            }
            set
            {
                if (value > 6)
                    value = 6;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.horizonDensity = value;
            }
        }

        public float horizonDensityHeight
        {
            get
            {
                return _tenkokuModule.horizonDensityHeight;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.horizonDensityHeight = value;
            }
        }

        /// <summary>
        /// The enum value is forwarded as is; nothing here checks that it is a defined FogType
        /// member.
        /// </summary>
        public FogType fogType
        {
            get
            {
                return _tenkokuModule.fogType;
            }
            set
            {
                _tenkokuModule.fogType = value;
            }
        }

        /// <summary>
        /// 是否启用雾
        /// </summary>
        public bool enableFog
        {
            get
            {
                return _tenkokuModule.enableFog;
            }
            set
            {
                _tenkokuModule.enableFog = value;
            }
        }

        /// <summary>
        /// 自动雾
        /// </summary>
        public bool autoFog
        {
            get
            {
                return _tenkokuModule.autoFog;
            }
            set
            {
                _tenkokuModule.autoFog = value;
            }
        }

        /// <summary>
        /// fogAtmosphere and fogDistance are forwarded unclamped, while fadeDistance, fogObscurance
        /// and fogDensity below are held to 0..1.
        /// </summary>
        public float fogAtmosphere
        {
            get
            {
                return _tenkokuModule.fogAtmosphere;
            }
            set
            {
                _tenkokuModule.fogAtmosphere = value;
            }
        }

        public float fogDistance
        {
            get
            {
                return _tenkokuModule.fogDistance;
            }
            set
            {
                _tenkokuModule.fogDistance = value;
            }
        }

        public float fadeDistance
        {
            get
            {
                return _tenkokuModule.fadeDistance;
            }
            // Clamped to 0..1; 1.5 becomes 1.
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.fadeDistance = value;
            }
        }

        public float fogObscurance
        {
            get
            {
                return _tenkokuModule.fogObscurance;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.fogObscurance = value;
            }
        }

        /// <summary>
        /// Density clamped to 0..1, like the two fog values above it.
        /// </summary>
        public float fogDensity
        {
            get
            {
                return _tenkokuModule.fogDensity;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.fogDensity = value;
            }
        }

        /// <summary>
        /// 启用体光追踪
        /// </summary>
        public bool useSunRays
        {
            get
            {
                return _tenkokuModule.useSunRays;
            }
            set
            {
                _tenkokuModule.useSunRays = value;
            }
        }

        /// <summary>
        /// Ray intensity and ray length share the 0..1 clamp.
        /// </summary>
        public float sunRayIntensity
        {
            get
            {
                return _tenkokuModule.sunRayIntensity;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.sunRayIntensity = value;
            }
        }

        public float sunRayLength
        {
            get
            {
                return _tenkokuModule.sunRayLength;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.sunRayLength = value;
            }
        }

        /// <summary>
        /// 启用太阳光晕
        /// </summary>
        public bool useSunFlare
        {
            get
            {
                return _tenkokuModule.useSunFlare;
            }
            set
            {
                _tenkokuModule.useSunFlare = value;
            }
        }

        /// <summary>
        /// Held on this wrapper only, like colorRamp; useSunFlare is the value that reaches the
        /// module.
        /// </summary>
        public string flare
        {
            get;
            set;
        }

        /// <summary>
        /// Weather type index clamped to 0..2.
        /// </summary>
        public int weatherTypeIndex
        {
            get
            {
                return _tenkokuModule.weatherTypeIndex;
            }
            set
            {
                if (value > 2)
                    value = 2;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.weatherTypeIndex = value;
            }
        }

        /// <summary>
        /// The cloud, overcast, rain, snow, fog, wind, humidity, rainbow and lightning amounts in
        /// this section all clamp to 0..1. For example, 1.2 becomes 1 and -0.3 becomes 0.
        /// </summary>
        public float weather_cloudAltoStratusAmt
        {
            get
            {
                return _tenkokuModule.weather_cloudAltoStratusAmt;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.weather_cloudAltoStratusAmt = value;
            }
        }

        public float weather_cloudCirrusAmt
        {
            get
            {
                return _tenkokuModule.weather_cloudCirrusAmt;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.weather_cloudCirrusAmt = value;
            }
        }

        public float weather_cloudCumulusAmt
        {
            get
            {
                return _tenkokuModule.weather_cloudCumulusAmt;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.weather_cloudCumulusAmt = value;
            }
        }

        public float weather_OvercastAmt
        {
            get
            {
                return _tenkokuModule.weather_OvercastAmt;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.weather_OvercastAmt = value;
            }
        }

        public float weather_OvercastDarkeningAmt
        {
            get
            {
                return _tenkokuModule.weather_OvercastDarkeningAmt;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.weather_OvercastDarkeningAmt = value;
            }
        }

        /// <summary>
        /// Cloud scale allows the wider range 0..20, unlike the 0..1 amounts around it.
        /// </summary>
        public float weather_cloudScale
        {
            get
            {
                return _tenkokuModule.weather_cloudScale;
            }
            set
            {
                if (value > 20)
                    value = 20;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.weather_cloudScale = value;
            }
        }

        /// <summary>
        /// Cloud speed is held to 0..1, not to the 0..20 of the scale above.
        /// </summary>
        public float weather_cloudSpeed
        {
            get
            {
                return _tenkokuModule.weather_cloudSpeed;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.weather_cloudSpeed = value;
            }
        }

        public float weather_RainAmt
        {
            get
            {
                return _tenkokuModule.weather_RainAmt;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.weather_RainAmt = value;
            }
        }

        public float weather_SnowAmt
        {
            get
            {
                return _tenkokuModule.weather_SnowAmt;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.weather_SnowAmt = value;
            }
        }

        public float weather_FogAmt
        {
            get
            {
                return _tenkokuModule.weather_FogAmt;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.weather_FogAmt = value;
            }
        }

        /// <summary>
        /// Fog height is clamped to 0..10000, the largest range among the weather values.
        /// </summary>
        public float weather_FogHeight
        {
            get
            {
                return _tenkokuModule.weather_FogHeight;
            }
            set
            {
                if (value > 10000)
                    value = 10000;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.weather_FogHeight = value;
            }
        }

        public float weather_WindAmt
        {
            get
            {
                return _tenkokuModule.weather_WindAmt;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.weather_WindAmt = value;
            }
        }

        /// <summary>
        /// Direction clamped to 0..359 without wrapping, so 370 becomes 359 rather than 10.
        /// </summary>
        public float weather_WindDir
        {
            get
            {
                return _tenkokuModule.weather_WindDir;
            }
            set
            {
                if (value > 359)
                    value = 359;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.weather_WindDir = value;
            }
        }

        /// <summary>
        /// Temperature is clamped to 0..120, so a negative input such as -5 is stored as 0.
        /// </summary>
        public float weather_temperature
        {
            get
            {
                return _tenkokuModule.weather_temperature;
            }
            set
            {
                if (value > 120)
                    value = 120;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.weather_temperature = value;
            }
        }

        public float weather_humidity
        {
            get
            {
                return _tenkokuModule.weather_humidity;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.weather_humidity = value;
            }
        }

        public float weather_rainbow
        {
            get
            {
                return _tenkokuModule.weather_rainbow;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.weather_rainbow = value;
            }
        }

        public float weather_lightning
        {
            get
            {
                return _tenkokuModule.weather_lightning;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.weather_lightning = value;
            }
        }

        /// <summary>
        /// Lightning direction uses the same 0..359 clamp as the wind direction.
        /// </summary>
        public float weather_lightningDir
        {
            get
            {
                return _tenkokuModule.weather_lightningDir;
            }
            set
            {
                if (value > 359)
                    value = 359;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.weather_lightningDir = value;
            }
        }

        /// <summary>
        /// Lightning range clamped to 0..180.
        /// </summary>
        public float weather_lightningRange
        {
            get
            {
                return _tenkokuModule.weather_lightningRange;
            }
            set
            {
                if (value > 180)
                    value = 180;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.weather_lightningRange = value;
            }
        }

        /// <summary>
        /// Flag forwarded as is; this setter does not reset it after use.
        /// </summary>
        public bool weather_forceUpdate
        {
            get
            {
                return _tenkokuModule.weather_forceUpdate;
            }
            set
            {
                _tenkokuModule.weather_forceUpdate = value;
            }
        }

        /// <summary>
        /// Forecast time clamped to 0.01..120, so zero becomes 0.01.
        /// </summary>
        public float weather_autoForecastTime
        {
            get
            {
                return _tenkokuModule.weather_autoForecastTime;
            }
            set
            {
                if (value > 120)
                    value = 120;
                else if (value < 0.01f)
                    value = 0.01f;
                {
                    // This assignment sits in a plain brace block after the else-if, not inside
                    // it, so it runs for every input once clamping is done. weather_TransitionTime
                    // below has the same shape.
                    _tenkokuModule.weather_autoForecastTime = value;
                }
            }
        }

        /// <summary>
        /// Transition time clamped to 0.001..60; zero becomes 0.001 and 90 becomes 60.
        /// </summary>
        public float weather_TransitionTime
        {
            get
            {
                return _tenkokuModule.weather_TransitionTime;
            }
            set
            {
                if (value > 60)
                    value = 60;
                else if (value < 0.001f)
                    value = 0.001f;
                {
                    _tenkokuModule.weather_TransitionTime = value;
                }
            }
        }

        /// <summary>
        /// 是否启用声音
        /// </summary>
        public bool enableSoundFX
        {
            get
            {
                return _tenkokuModule.enableSoundFX;
            }
            // Pass-through; the volume values below are kept whatever this flag is.
            set
            {
                _tenkokuModule.enableSoundFX = value;
            }
        }

        public bool enableTimeAdjust
        {
            get
            {
                return _tenkokuModule.enableTimeAdjust;
            }
            set
            {
                _tenkokuModule.enableTimeAdjust = value;
            }
        }

        /// <summary>
        /// Every volume setter in this section clamps to 0..1, so 1.5 becomes 1 and -0.2 becomes 0.
        /// </summary>
        public float overallVolume
        {
            get
            {
                return _tenkokuModule.overallVolume;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.overallVolume = value;
            }
        }

        public float volumeWind
        {
            get
            {
                return _tenkokuModule.volumeWind;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.volumeWind = value;
            }
        }

        /// <summary>
        /// Stored on this wrapper only, like the other audio name properties; only the matching
        /// volume reaches the module.
        /// </summary>
        public string audioWind
        {
            get;
            set;
        }

        public float volumeTurb1
        {
            get
            {
                return _tenkokuModule.volumeTurb1;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.volumeTurb1 = value;
            }
        }

        public string audioTurb1
        {
            get;
            set;
        }

        public float volumeTurb2
        {
            get
            {
                return _tenkokuModule.volumeTurb2;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.volumeTurb2 = value;
            }
        }

        public string audioTurb2
        {
            get;
            set;
        }

        public float volumeRain
        {
            get
            {
                return _tenkokuModule.volumeRain;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.volumeRain = value;
            }
        }

        public string audioRain
        {
            get;
            set;
        }

        public float volumeThunder
        {
            get
            {
                return _tenkokuModule.volumeThunder;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.volumeThunder = value;
            }
        }

        public float volumeAmbDay
        {
            get
            {
                return _tenkokuModule.volumeAmbDay;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.volumeAmbDay = value;
            }
        }

        public string audioAmbDay
        {
            get;
            set;
        }

        /// <summary>
        /// The four ambient sound curves are forwarded even when null or keyless. UpdateData keeps
        /// the module's curve in those cases.
        /// </summary>
        public AnimationCurve curveAmbDay24
        {
            get
            {
                return _tenkokuModule.curveAmbDay24;
            }
            set
            {
                _tenkokuModule.curveAmbDay24 = value;
            }
        }

        public AnimationCurve curveAmbDayYR
        {
            get
            {
                return _tenkokuModule.curveAmbDayYR;
            }
            set
            {
                _tenkokuModule.curveAmbDayYR = value;
            }
        }

        public float volumeAmbNight
        {
            get
            {
                return _tenkokuModule.volumeAmbNight;
            }
            set
            {
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;
                _tenkokuModule.volumeAmbNight = value;
            }
        }

        public string audioAmbNight
        {
            get;
            set;
        }

        public AnimationCurve curveAmbNight24
        {
            get
            {
                return _tenkokuModule.curveAmbNight24;
            }
            set
            {
                _tenkokuModule.curveAmbNight24 = value;
            }
        }

        public AnimationCurve curveAmbNightYR
        {
            get
            {
                return _tenkokuModule.curveAmbNightYR;
            }
            set
            {
                _tenkokuModule.curveAmbNightYR = value;
            }
        }

        /// <summary>
        /// 自定义光线信息
        /// </summary>
        public LightParam lightWorldParam
        {
            get
            {
                return _tenkokuModule.lightWorldParam;
            }
            // Forwards null as well, whereas UpdateData leaves the module's value in place when
            // the preset's is null.
            set
            {
                _tenkokuModule.lightWorldParam = value;
            }
        }

        /// <summary>
        /// Loads a preset from a JSON file and hands it to UpdateData. It applies the preset when
        /// the preset's resourceGUID matches the current one. On a mismatch, it applies the preset
        /// only when isLocal is true and no file exists at the path given by that GUID. With
        /// isLocal false, a mismatching preset is skipped without any error or return value.
        /// </summary>
        public void UpdateByJsonPath(string jsonPath, bool isLocal = true)
        {
            // File.ReadAllText throws if the path is missing or unreadable. The exception reaches
            // the caller and the module is left untouched.
            WeatherSystemData data = WeatherSystemData.LoadByJson(System.IO.File.ReadAllText(jsonPath));
            // Ordinary string equality, so the GUIDs must match exactly, case included.
            if (data.resourceGUID != _resGUID)
            {
                // In the mismatch branch, resourceGUID is used as a file path and checked with
                // File.Exists; the preset is applied only when no such file is found.
                if (isLocal && !System.IO.File.Exists(data.resourceGUID))
                {
                    UpdateData(data);
                }
            }
            else
            {
                // Matching GUID: applied regardless of isLocal.
                UpdateData(data);
            }
        }

        /// <summary>
        /// Reports WeatherSystemData as the preset type this control reads and writes through the
        /// untyped interface.
        /// </summary>
        public Type dataType
        {
            get { return typeof(WeatherSystemData); }
        }

        /// <summary>
        /// The as cast yields null for any object that is not a WeatherSystemData, and the typed
        /// UpdateData returns on null, so a wrong type is ignored without an exception.
        /// </summary>
        void IWeatherControl.UpdateData(object data)
        {
            UpdateData(data as WeatherSystemData);
        }

        /// <summary>
        /// Writes each value straight to the module's fields, not through this class's setters.
        /// None of the clamps or the currentDay cap run here, so out-of-range preset values reach
        /// the module as stored. Curves and the custom light parameter are the only fields guarded
        /// against empty input. Once every value is written, it sets the global shader float _cS to
        /// 1 on each call that gets past the null check.
        /// </summary>
        public void UpdateData(WeatherSystemData data)
        {
            // A null preset changes nothing, including the stored name, version and GUID.
            if (data == null) return;
            _curVersion = data.version;
            // From here on, UpdateByJsonPath treats this preset's GUID as the current one.
            _resGUID = data.resourceGUID;
            _curName = data.name;
            _tenkokuModule.currentYear = data.currentYear;
            _tenkokuModule.currentMonth = data.currentMonth;
            _tenkokuModule.currentDay = data.currentDay;
            _tenkokuModule.currentHour = data.currentHour;
            _tenkokuModule.currentMinute = data.currentMinute;
            _tenkokuModule.currentSecond = data.currentSecond;
            _tenkokuModule.setLatitude = data.setLatitude;
            _tenkokuModule.setLongitude = data.setLongitude;
            _tenkokuModule.setTZOffset = data.setTZOffset;
            _tenkokuModule.enableDST = data.enableDST;
            _tenkokuModule.autoTimeSync = data.autoTimeSync;
            _tenkokuModule.autoDateSync = data.autoDateSync;
            // Both module flags take the preset's autoTime, matching what the autoTime setter
            // does.
            _tenkokuModule.autoTime = data.autoTime;
            _tenkokuModule.useAutoTime = data.autoTime;
            _tenkokuModule.timeCompression = data.timeCompression;
            // AnimationCurve.length is the number of keys, so a null curve or one with no keys
            // leaves the module's current curve in place. The four ambient sound curves near the
            // end use the same guard.
            if (data.timeCurves != null && data.timeCurves.length > 0)
                _tenkokuModule.timeCurves = data.timeCurves;
            _tenkokuModule.cameraTypeIndex = data.cameraTypeIndex;
            // Written even when null, unlike the curves.
            _tenkokuModule.manualCamera = data.manualCamera;
            _tenkokuModule.lightLayer = data.lightLayer;
            _tenkokuModule.ambientTypeIndex = data.ambientTypeIndex;
            _tenkokuModule.enableProbe = data.enableProbe;
            _tenkokuModule.reflectionProbeFPS = data.reflectionProbeFPS;
            _tenkokuModule.setRotation = data.setRotation;
            _tenkokuModule.minimumHeight = data.minimumHeight;
            _tenkokuModule.allowMultiLights = data.allowMultiLights;
            _tenkokuModule.useAutoFX = data.useAutoFX;
            _tenkokuModule.disableMSA = data.disableMSA;
            _tenkokuModule.useTemporalAliasing = data.useTemporalAliasing;
            _tenkokuModule.useFSAliasing = data.useFSAliasing;
            _tenkokuModule.cloudLinkToTime = data.cloudLinkToTime;
            _tenkokuModule.useLegacyClouds = data.useLegacyClouds;
            _tenkokuModule.cloudQuality = data.cloudQuality;
            _tenkokuModule.cloudFreq = data.cloudFreq;
            _tenkokuModule.cloudDetail = data.cloudDetail;
            _tenkokuModule.precipQuality = data.precipQuality;
            _tenkokuModule.enableAutoAdvance = data.enableAutoAdvance;
            _tenkokuModule.systemTime = data.systemTime;
            // Gradients are written with no null check, so a null gradient in the preset becomes
            // null in the module.
            _tenkokuModule.temperatureGradient = data.temperatureGradient;
            _tenkokuModule.colorOverlay = data.colorOverlay;
            _tenkokuModule.colorSky = data.colorSky;
            _tenkokuModule.colorSkyboxMie = data.colorSkyboxMie;
            _tenkokuModule.colorSkyboxGround = data.colorSkyboxGround;
            _tenkokuModule.colorFog = data.colorFog;
            _tenkokuModule.lightningColor = data.lightningColor;
            _tenkokuModule.moonHorizColor = data.moonHorizColor;
            _tenkokuModule.colorAmbient = data.colorAmbient;
            _tenkokuModule.ambientDayAmt = data.ambientDayAmt;
            _tenkokuModule.ambientNightAmt = data.ambientNightAmt;
            _tenkokuModule.useAmbient = data.useAmbient;
            _tenkokuModule.adjustOvercastAmbient = data.adjustOvercastAmbient;
            _tenkokuModule.colorTypeIndex = data.colorTypeIndex;
            _tenkokuModule.cloudGradient = data.cloudGradient;
            _tenkokuModule.cloudAmbGradient = data.cloudAmbGradient;
            _tenkokuModule.sunGradient = data.sunGradient;
            _tenkokuModule.horizGradient = data.horizGradient;
            _tenkokuModule.skyGradient = data.skyGradient;
            _tenkokuModule.ambColorGradient = data.ambColorGradient;
            _tenkokuModule.moonGradient = data.moonGradient;
            _tenkokuModule.ambDayGradient = data.ambDayGradient;
            _tenkokuModule.ambLightGradient = data.ambLightGradient;
            _tenkokuModule.sunTypeIndex = data.sunTypeIndex;
            _tenkokuModule.sunBright = data.sunBright;
            _tenkokuModule.sunSat = data.sunSat;
            _tenkokuModule.skyBrightness = data.skyBrightness;
            _tenkokuModule.mieAmount = data.mieAmount;
            _tenkokuModule.sunSize = data.sunSize;
            _tenkokuModule.moonTypeIndex = data.moonTypeIndex;
            _tenkokuModule.moonBright = data.moonBright;
            _tenkokuModule.moonSat = data.moonSat;
            _tenkokuModule.nightBrightness = data.nightBrightness;
            _tenkokuModule.mieMnAmount = data.mieMnAmount;
            _tenkokuModule.moonSize = data.moonSize;
            _tenkokuModule.moonPos = data.moonPos;
            _tenkokuModule.starTypeIndex = data.starTypeIndex;
            _tenkokuModule.starIntensity = data.starIntensity;
            _tenkokuModule.planetIntensity = data.planetIntensity;
            _tenkokuModule.starPos = data.starPos;
            _tenkokuModule.auroraTypeIndex = data.auroraTypeIndex;
            _tenkokuModule.auroraLatitude = data.auroraLatitude;
            _tenkokuModule.auroraIntensity = data.auroraIntensity;
            _tenkokuModule.auroraSpeed = data.auroraSpeed;
            _tenkokuModule.galaxyTypeIndex = data.galaxyTypeIndex;
            _tenkokuModule.galaxyIntensity = data.galaxyIntensity;
            _tenkokuModule.galaxyPos = data.galaxyPos;
            _tenkokuModule.galaxyTexIndex = data.galaxyTexIndex;
            _tenkokuModule.atmosphereModelTypeIndex = data.atmosphereModelTypeIndex;
            _tenkokuModule.atmosphereDensity = data.atmosphereDensity;
            _tenkokuModule.horizonDensity = data.horizonDensity;
            _tenkokuModule.horizonDensityHeight = data.horizonDensityHeight;
            _tenkokuModule.fogType = data.fogType;
            _tenkokuModule.enableFog = data.enableFog;
            _tenkokuModule.autoFog = data.autoFog;
            _tenkokuModule.fogAtmosphere = data.fogAtmosphere;
            _tenkokuModule.fogDistance = data.fogDistance;
            _tenkokuModule.fadeDistance = data.fadeDistance;
            _tenkokuModule.fogObscurance = data.fogObscurance;
            _tenkokuModule.fogDensity = data.fogDensity;
            _tenkokuModule.useSunRays = data.useSunRays;
            _tenkokuModule.sunRayIntensity = data.sunRayIntensity;
            _tenkokuModule.sunRayLength = data.sunRayLength;
            _tenkokuModule.useSunFlare = data.useSunFlare;
            _tenkokuModule.weatherTypeIndex = data.weatherTypeIndex;
            _tenkokuModule.weather_cloudAltoStratusAmt = data.weather_cloudAltoStratusAmt;
            _tenkokuModule.weather_cloudCirrusAmt = data.weather_cloudCirrusAmt;
            _tenkokuModule.weather_cloudCumulusAmt = data.weather_cloudCumulusAmt;
            _tenkokuModule.weather_OvercastAmt = data.weather_OvercastAmt;
            _tenkokuModule.weather_OvercastDarkeningAmt = data.weather_OvercastDarkeningAmt;
            _tenkokuModule.weather_cloudScale = data.weather_cloudScale;
            _tenkokuModule.weather_cloudSpeed = data.weather_cloudSpeed;
            _tenkokuModule.weather_RainAmt = data.weather_RainAmt;
            _tenkokuModule.weather_SnowAmt = data.weather_SnowAmt;
            _tenkokuModule.weather_FogAmt = data.weather_FogAmt;
            _tenkokuModule.weather_FogHeight = data.weather_FogHeight;
            _tenkokuModule.weather_WindAmt = data.weather_WindAmt;
            _tenkokuModule.weather_WindDir = data.weather_WindDir;
            _tenkokuModule.weather_temperature = data.weather_temperature;
            _tenkokuModule.weather_humidity = data.weather_humidity;
            _tenkokuModule.weather_rainbow = data.weather_rainbow;
            _tenkokuModule.weather_lightning = data.weather_lightning;
            _tenkokuModule.weather_lightningDir = data.weather_lightningDir;
            _tenkokuModule.weather_lightningRange = data.weather_lightningRange;
            _tenkokuModule.weather_forceUpdate = data.weather_forceUpdate;
            _tenkokuModule.weather_autoForecastTime = data.weather_autoForecastTime;
            _tenkokuModule.weather_TransitionTime = data.weather_TransitionTime;
            _tenkokuModule.enableSoundFX = data.enableSoundFX;
            _tenkokuModule.enableTimeAdjust = data.enableTimeAdjust;
            _tenkokuModule.overallVolume = data.overallVolume;
            _tenkokuModule.volumeWind = data.volumeWind;
            _tenkokuModule.volumeTurb1 = data.volumeTurb1;
            _tenkokuModule.volumeTurb2 = data.volumeTurb2;
            _tenkokuModule.volumeRain = data.volumeRain;
            _tenkokuModule.volumeThunder = data.volumeThunder;
            _tenkokuModule.volumeAmbDay = data.volumeAmbDay;
            // cloudEffect, nightFill and sun_RayBool are written here, after the volumes and
            // before the ambient sound curves.
            _tenkokuModule.cloudEffect = data.cloudEffect;
            _tenkokuModule.nightFill = data.nightFill;
            _tenkokuModule.sun_RayBool = data.sun_RayBool;
            if (data.curveAmbDay24 != null && data.curveAmbDay24.length > 0)
                _tenkokuModule.curveAmbDay24 = data.curveAmbDay24;
            if (data.curveAmbDayYR != null && data.curveAmbDayYR.length > 0)
                _tenkokuModule.curveAmbDayYR = data.curveAmbDayYR;
            _tenkokuModule.volumeAmbNight = data.volumeAmbNight;
            if (data.curveAmbNight24 != null && data.curveAmbNight24.length > 0)
                _tenkokuModule.curveAmbNight24 = data.curveAmbNight24;
            if (data.curveAmbNightYR != null && data.curveAmbNightYR.length > 0)
                _tenkokuModule.curveAmbNightYR = data.curveAmbNightYR;

            // The custom light parameter is replaced only when the preset has one; a null leaves
            // the module's value as it was.
            if (data.lightWorldParam != null)
                _tenkokuModule.lightWorldParam = data.lightWorldParam;

            //强制刷新shader, 使用天气强度
            Shader.SetGlobalFloat("_cS", 1);
        }

        /// <summary>
        /// Same snapshot as the typed GetData, returned as object for the untyped interface.
        /// </summary>
        object IWeatherControl.GetData()
        {
            return GetData();
        }

        /// <summary>
        /// Builds a new WeatherSystemData on every call from the module's current values plus the
        /// name, version and GUID held here. Before any preset is applied, the name and version are
        /// empty and the GUID is the module's tenkokuResId.
        /// </summary>
        public WeatherSystemData GetData()
        {
            // useAutoTime is not captured, since UpdateData sets it from autoTime on reload. The
            // string properties stored only on this wrapper are left out as well.
            WeatherSystemData data = new WeatherSystemData()
            {
                version = _curVersion,
                resourceGUID = _resGUID,
                name = _curName,
                currentYear = _tenkokuModule.currentYear,
                currentMonth = _tenkokuModule.currentMonth,
                currentDay = _tenkokuModule.currentDay,
                currentHour = _tenkokuModule.currentHour,
                currentMinute = _tenkokuModule.currentMinute,
                currentSecond = _tenkokuModule.currentSecond,
                setLatitude = _tenkokuModule.setLatitude,
                setLongitude = _tenkokuModule.setLongitude,
                setTZOffset = _tenkokuModule.setTZOffset,
                enableDST = _tenkokuModule.enableDST,
                autoTimeSync = _tenkokuModule.autoTimeSync,
                autoDateSync = _tenkokuModule.autoDateSync,
                autoTime = _tenkokuModule.autoTime,
                timeCompression = _tenkokuModule.timeCompression,
                timeCurves = _tenkokuModule.timeCurves,
                cameraTypeIndex = _tenkokuModule.cameraTypeIndex,
                manualCamera = _tenkokuModule.manualCamera,
                lightLayer = _tenkokuModule.lightLayer,
                ambientTypeIndex = _tenkokuModule.ambientTypeIndex,
                enableProbe = _tenkokuModule.enableProbe,
                reflectionProbeFPS = _tenkokuModule.reflectionProbeFPS,
                setRotation = _tenkokuModule.setRotation,
                minimumHeight = _tenkokuModule.minimumHeight,
                allowMultiLights = _tenkokuModule.allowMultiLights,
                useAutoFX = _tenkokuModule.useAutoFX,
                disableMSA = _tenkokuModule.disableMSA,
                useTemporalAliasing = _tenkokuModule.useTemporalAliasing,
                useFSAliasing = _tenkokuModule.useFSAliasing,
                cloudLinkToTime = _tenkokuModule.cloudLinkToTime,
                useLegacyClouds = _tenkokuModule.useLegacyClouds,
                cloudQuality = _tenkokuModule.cloudQuality,
                cloudFreq = _tenkokuModule.cloudFreq,
                cloudDetail = _tenkokuModule.cloudDetail,
                precipQuality = _tenkokuModule.precipQuality,
                enableAutoAdvance = _tenkokuModule.enableAutoAdvance,
                systemTime = _tenkokuModule.systemTime,
                temperatureGradient = _tenkokuModule.temperatureGradient,
                colorOverlay = _tenkokuModule.colorOverlay,
                colorSky = _tenkokuModule.colorSky,
                colorSkyboxMie = _tenkokuModule.colorSkyboxMie,
                colorSkyboxGround = _tenkokuModule.colorSkyboxGround,
                colorFog = _tenkokuModule.colorFog,
                lightningColor = _tenkokuModule.lightningColor,
                moonHorizColor = _tenkokuModule.moonHorizColor,
                colorAmbient = _tenkokuModule.colorAmbient,
                ambientDayAmt = _tenkokuModule.ambientDayAmt,
                ambientNightAmt = _tenkokuModule.ambientNightAmt,
                useAmbient = _tenkokuModule.useAmbient,
                adjustOvercastAmbient = _tenkokuModule.adjustOvercastAmbient,
                colorTypeIndex = _tenkokuModule.colorTypeIndex,
                cloudGradient = _tenkokuModule.cloudGradient,
                cloudAmbGradient = _tenkokuModule.cloudAmbGradient,
                sunGradient = _tenkokuModule.sunGradient,
                horizGradient = _tenkokuModule.horizGradient,
                skyGradient = _tenkokuModule.skyGradient,
                ambColorGradient = _tenkokuModule.ambColorGradient,
                moonGradient = _tenkokuModule.moonGradient,
                ambDayGradient = _tenkokuModule.ambDayGradient,
                ambLightGradient = _tenkokuModule.ambLightGradient,
                sunTypeIndex = _tenkokuModule.sunTypeIndex,
                sunBright = _tenkokuModule.sunBright,
                sunSat = _tenkokuModule.sunSat,
                skyBrightness = _tenkokuModule.skyBrightness,
                mieAmount = _tenkokuModule.mieAmount,
                sunSize = _tenkokuModule.sunSize,
                moonTypeIndex = _tenkokuModule.moonTypeIndex,
                moonBright = _tenkokuModule.moonBright,
                moonSat = _tenkokuModule.moonSat,
                nightBrightness = _tenkokuModule.nightBrightness,
                mieMnAmount = _tenkokuModule.mieMnAmount,
                moonSize = _tenkokuModule.moonSize,
                moonPos = _tenkokuModule.moonPos,
                starTypeIndex = _tenkokuModule.starTypeIndex,
                starIntensity = _tenkokuModule.starIntensity,
                planetIntensity = _tenkokuModule.planetIntensity,
                starPos = _tenkokuModule.starPos,
                auroraTypeIndex = _tenkokuModule.auroraTypeIndex,
                auroraLatitude = _tenkokuModule.auroraLatitude,
                auroraIntensity = _tenkokuModule.auroraIntensity,
                auroraSpeed = _tenkokuModule.auroraSpeed,
                galaxyTypeIndex = _tenkokuModule.galaxyTypeIndex,
                galaxyIntensity = _tenkokuModule.galaxyIntensity,
                galaxyPos = _tenkokuModule.galaxyPos,
                galaxyTexIndex = _tenkokuModule.galaxyTexIndex,
                atmosphereModelTypeIndex = _tenkokuModule.atmosphereModelTypeIndex,
                atmosphereDensity = _tenkokuModule.atmosphereDensity,
                horizonDensity = _tenkokuModule.horizonDensity,
                horizonDensityHeight = _tenkokuModule.horizonDensityHeight,
                fogType = _tenkokuModule.fogType,
                enableFog = _tenkokuModule.enableFog,
                autoFog = _tenkokuModule.autoFog,
                fogAtmosphere = _tenkokuModule.fogAtmosphere,
                fogDistance = _tenkokuModule.fogDistance,
                fadeDistance = _tenkokuModule.fadeDistance,
                fogObscurance = _tenkokuModule.fogObscurance,
                fogDensity = _tenkokuModule.fogDensity,
                useSunRays = _tenkokuModule.useSunRays,
                sunRayIntensity = _tenkokuModule.sunRayIntensity,
                sunRayLength = _tenkokuModule.sunRayLength,
                useSunFlare = _tenkokuModule.useSunFlare,
                weatherTypeIndex = _tenkokuModule.weatherTypeIndex,
                weather_cloudAltoStratusAmt = _tenkokuModule.weather_cloudAltoStratusAmt,
                weather_cloudCirrusAmt = _tenkokuModule.weather_cloudCirrusAmt,
                weather_cloudCumulusAmt = _tenkokuModule.weather_cloudCumulusAmt,
                weather_OvercastAmt = _tenkokuModule.weather_OvercastAmt,
                weather_OvercastDarkeningAmt = _tenkokuModule.weather_OvercastDarkeningAmt,
                weather_cloudScale = _tenkokuModule.weather_cloudScale,
                weather_cloudSpeed = _tenkokuModule.weather_cloudSpeed,
                weather_RainAmt = _tenkokuModule.weather_RainAmt,
                weather_SnowAmt = _tenkokuModule.weather_SnowAmt,
                weather_FogAmt = _tenkokuModule.weather_FogAmt,
                weather_FogHeight = _tenkokuModule.weather_FogHeight,
                weather_WindAmt = _tenkokuModule.weather_WindAmt,
                weather_WindDir = _tenkokuModule.weather_WindDir,
                weather_temperature = _tenkokuModule.weather_temperature,
                weather_humidity = _tenkokuModule.weather_humidity,
                weather_rainbow = _tenkokuModule.weather_rainbow,
                weather_lightning = _tenkokuModule.weather_lightning,
                weather_lightningDir = _tenkokuModule.weather_lightningDir,
                weather_lightningRange = _tenkokuModule.weather_lightningRange,
                weather_forceUpdate = _tenkokuModule.weather_forceUpdate,
                weather_autoForecastTime = _tenkokuModule.weather_autoForecastTime,
                weather_TransitionTime = _tenkokuModule.weather_TransitionTime,
                enableSoundFX = _tenkokuModule.enableSoundFX,
                enableTimeAdjust = _tenkokuModule.enableTimeAdjust,
                overallVolume = _tenkokuModule.overallVolume,
                volumeWind = _tenkokuModule.volumeWind,
                volumeTurb1 = _tenkokuModule.volumeTurb1,
                volumeTurb2 = _tenkokuModule.volumeTurb2,
                volumeRain = _tenkokuModule.volumeRain,
                volumeThunder = _tenkokuModule.volumeThunder,
                volumeAmbDay = _tenkokuModule.volumeAmbDay,
                curveAmbDay24 = _tenkokuModule.curveAmbDay24,
                curveAmbDayYR = _tenkokuModule.curveAmbDayYR,
                volumeAmbNight = _tenkokuModule.volumeAmbNight,
                curveAmbNight24 = _tenkokuModule.curveAmbNight24,
                curveAmbNightYR = _tenkokuModule.curveAmbNightYR,
                lightWorldParam = _tenkokuModule.lightWorldParam,
                cloudEffect = _tenkokuModule.cloudEffect,
                nightFill = _tenkokuModule.nightFill,
                sun_RayBool = _tenkokuModule.sun_RayBool
            };
            // Callers get a fresh object each time, and changing its value-type fields afterwards
            // does not alter the module.
            return data;
        }
    }
}
