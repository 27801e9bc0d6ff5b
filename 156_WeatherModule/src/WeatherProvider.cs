/*
 * Holds a set of twelve float weather presentation values that can be copied and blended, and
 * gives one shared entry point for opening and closing weather scenes. WeatherPresentationData is
 * a plain value holder: Lerp and LerpTo mix two instances field by field into a new or
 * caller-supplied target. WeatherProvider is a singleton that builds one asset cache and two
 * builders through WeatherManager. Its open methods pass a guid to the matching builder and relay
 * the result to a caller callback. ExitLastWeather closes whichever builder WeatherManager
 * currently reports.
 */
using System;
using quadario.Weather.Common;
using quadario.Weather.StaticSkybox;
using quadario.Weather.Tenkoku;
using UnityEngine;
using WeatherModule;

namespace WeatherModule
{
    /// <summary>
    /// Each of the twelve channels is an independent float with no range check, so any value,
    /// including a negative one, is stored as given.
    /// </summary>
    public class WeatherPresentationData : ICloneable
    {
        private float _skyBrightness;

        private float _nightBrightness;

        private float _skyDensity;

        private float _cumulus;

        private float _overcast;

        private float _rain;

        private float _snow;

        private float _lightning;

        private float _rainbow;

        private float _windStrength;

        private float _windDirection;

        private float _fog;

        public float skyBrightness
        {
            get
            {
                return _skyBrightness;
            }
            set
            {
                _skyBrightness = value;
            }
        }

        public float nightBrightness
        {
            get
            {
                return _nightBrightness;
            }
            set
            {
                _nightBrightness = value;
            }
        }

        public float skyDensity
        {
            get
            {
                return _skyDensity;
            }
            set
            {
                _skyDensity = value;
            }
        }

        public float cumulus
        {
            get
            {
                return _cumulus;
            }
            set
            {
                _cumulus = value;
            }
        }

        public float overcast
        {
            get
            {
                return _overcast;
            }
            set
            {
                _overcast = value;
            }
        }

        public float rain
        {
            get
            {
                return _rain;
            }
            set
            {
                _rain = value;
            }
        }

        public float snow
        {
            get
            {
                return _snow;
            }
            set
            {
                _snow = value;
            }
        }

        public float lightning
        {
            get
            {
                return _lightning;
            }
            set
            {
                _lightning = value;
            }
        }

        public float rainbow
        {
            get
            {
                return _rainbow;
            }
            set
            {
                _rainbow = value;
            }
        }

        public float windStrength
        {
            get
            {
                return _windStrength;
            }
            set
            {
                _windStrength = value;
            }
        }

        public float windDirection
        {
            get
            {
                return _windDirection;
            }
            set
            {
                _windDirection = value;
            }
        }

        public float fog
        {
            get
            {
                return _fog;
            }
            set
            {
                _fog = value;
            }
        }

        /// <summary>
        /// Copies all twelve fields into a new instance, so later changes to the copy never reach
        /// the source; every field is a float, so the copy shares no state.
        /// </summary>
        public WeatherPresentationData Clone()
        {
            return new WeatherPresentationData
            {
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
        /// The explicit ICloneable implementation returns the same typed copy, boxed as object, for
        /// callers that reach it through the interface.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Allocates a fresh result and fills it through LerpTo, so neither input is changed; call
        /// LerpTo with a reused target to avoid one allocation per call.
        /// </summary>
        public static WeatherPresentationData Lerp(WeatherPresentationData a, WeatherPresentationData b, float t)
        {
            WeatherPresentationData weatherPresentationData = new WeatherPresentationData();
            LerpTo(a, b, t, weatherPresentationData);
            return weatherPresentationData;
        }

        /// <summary>
        /// Each field of desc is written only from the same field of a and b, so desc may be the
        /// same object as a or b and the result stays correct.
        /// </summary>
        public static void LerpTo(WeatherPresentationData a, WeatherPresentationData b, float t, WeatherPresentationData desc)
        {
            // All three arguments are checked before any field is written, so a null argument
            // leaves desc untouched.
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }

            if (b == null)
            {
                throw new ArgumentNullException("b");
            }

            if (desc == null)
            {
                throw new ArgumentNullException("desc");
            }

            // Mathf.Lerp clamps t to 0..1. For example, a rain of 0.2 and b rain of 0.8 give 0.5
            // at t 0.5, and 0.8 at t 1.5, so no result goes past either endpoint.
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
            desc._windDirection =
                Mathf.Lerp(a._windDirection, b._windDirection, t);

            desc._fog = Mathf.Lerp(a._fog, b._fog, t);
        }
    }

    /// <summary>
    /// Built eagerly by the static property initializer; the private constructor stops other code
    /// from creating a second set of builders.
    /// </summary>
    internal class WeatherProvider
    {
        public static WeatherProvider instance { get; } = new WeatherProvider();

        /// <summary>
        /// Created once in the constructor and reused for every Open call on this provider.
        /// </summary>
        private TenkokuBuilder _ndrTenkokuBuilder;
        private StaticSkyboxBuilder _ndrStaticSkyboxBuilder;

        /// <summary>
        /// Reads whatever resource data the Tenkoku builder holds at the moment of the call.
        /// </summary>
        public WeatherSystemResourceData ndrTenkokuResourceData => _ndrTenkokuBuilder.currentResourceData;

        private WeatherProvider()
        {
            // Both builders get this one cache manager, so they load assets through the same
            // cache.
            var assetManager = new AssetCacheManager(new QuanonexAssetLoader(), null);
            _ndrTenkokuBuilder = WeatherManager.instance.CreateBuilder<TenkokuBuilder>(assetManager);
            _ndrStaticSkyboxBuilder = WeatherManager.instance.CreateBuilder<StaticSkyboxBuilder>(assetManager);
        }

        /// <summary>
        /// Opens the weather named by guid and reports through the callback; a null callback is
        /// allowed, because both paths use ?.Invoke.
        /// </summary>
        public void OpenNdrTenkoku(string guid, Action<AsyncResult<IWeatherControl>> loadFinishCallback)
        {
            _ndrTenkokuBuilder.Open(guid, result =>
            {
                // On failure, a new failed result that carries only the error message is built. On
                // success, the builder's own result is passed on unchanged.
                if (result.IsSuccess == false)
                {
                    loadFinishCallback?.Invoke(AsyncResult<IWeatherControl>.GetFailed(result.ErrorMsg));
                    return;
                }

                loadFinishCallback?.Invoke(result);
            }, null);
        }

        /// <summary>
        /// Follows the same flow as OpenNdrTenkoku, but uses the static skybox builder.
        /// </summary>
        public void OpenNdrStaticSkybox(string guid, Action<AsyncResult<IWeatherControl>> loadFinishCallback)
        {
            _ndrStaticSkyboxBuilder.Open(guid, result =>
            {
                if (result.IsSuccess == false)
                {
                    loadFinishCallback?.Invoke(AsyncResult<IWeatherControl>.GetFailed(result.ErrorMsg));
                    return;
                }

                loadFinishCallback?.Invoke(result);
            }, null);
        }

        /// <summary>
        /// Closes whatever builder WeatherManager holds as current, which need not be one of this
        /// provider's two. When there is none, nothing happens.
        /// </summary>
        public void ExitLastWeather()
        {
            WeatherManager.instance.currentBuilder?.Close();
        }
    }
}
