/*
 * Holds one shared set of weather, sky, fog, lighting and celestial settings as public fields, all
 * reached through GetInstance. Many fields start with preset defaults and the rest start at zero
 * or null, so readers get values before anything writes to them. All code that holds the instance
 * reads and writes the same fields directly, and the class itself does no validation or clamping.
 */
using UnityEngine;

namespace VoxelTerrainCore
{
    public class VoxWeatherUIData
    {
        /// <summary>
        /// The single shared object; it stays null until the first GetInstance call creates it.
        /// </summary>
        private static VoxWeatherUIData _instance;
        public bool isOpenWeatherSystem;
        public float Month = 1;
        public float Hour = 12;
        public float CloudSize = 8;
        public float CloudSpeed = 0.038f;
        public float OvercastDark = 1f;
        public float RainVolume = 1f;
        public float StartFog = 10;
        public float FogDistance = 1500f;
        public float FadeDistance = 1f;
        public float FogDensity = 1;
        public float FogDispersion = 4f;
        /// <summary>
        /// Color takes components from 0 to 1, so the division scales each of the four byte-style
        /// values by 255: 118 becomes about 0.463 and alpha 129 about 0.506.
        /// </summary>
        public Color FogTint = new Color(118, 168, 204, 129) / 255;
        public float LightningDistance = 110;
        public float LightningRange = 180;
        public Color LightningTint = new Color(175, 198, 206, 128) / 255;
        public float LightningVolume = 1;
        public float WindDistance = 280;
        public float WindVolume = 0.2f;
        public float Sun = 1;
        public float SunAmount = 1;
        public float SunRayIntensity = 0.2f;
        public float SunRayLength = 0.2f;
        public Color SunTnit = new Color(255, 154, 96, 255) / 255;
        public Color SunScattering = Color.white;
        public float SunSaturation = 1f;
        public float SunMie = 0.2f;
        public float SunSize = 0.02f;
        public float Moon = 1;
        public float MoonAmount = 0.134f;
        public Color MoonTint = new Color(112, 151, 178, 255) / 255;
        public float MoonSaturation = 1;
        public float MoonMie = 0.3f;
        public float MoonSize = 0.02f;
        public float Star = 1;
        public float StarAmount = 1;
        public float AuroraLatitude = 60;
        public float AuroraSpeed = 0.5f;
        public float AuroraAmount = 0.5f;
        public int GalaxyRender = 2;
        public float GalaxyAmount = 0.1f;
        public float DayAmbient = 0.4f;
        public float NightAmbient = 1f;
        public Color OverallTint = new Color(255, 255, 255, 255) / 255;
        public Color SkyTint = new Color(199, 235, 253, 65) / 255;
        public Color HorizonTint = new Color(26, 63, 78, 255) / 255;
        /// <summary>
        /// Red, green and blue are all zero here, so only alpha is set, at 60/255, about 0.235.
        /// </summary>
        public Color AmbientLighting = new Color(0, 0, 0, 60) / 255;
        public int AtmosphereModel = 1;
        public float AtmosphereDensity = 0.5f;
        public float HorizonDensity = 2;
        public float HorizonHeight = 0.34f;

        /// <summary>
        /// Fields from here without an initializer start at the C# defaults (0 for numbers) until
        /// some caller assigns them.
        /// </summary>
        public float TimeSpeed ;
        public float Longitude ;
        public float Latitude ;
        public float Cloud ;
        public float Cirrus ;
        public float Cumulus ;
        public float OvercastAmount;
        public float Rain;
        public float Snow;
        public float Fog;
        public float Lightning;
        public float Wind;
        public float Rainbow;
        public float Rainbow_bak;

        public int Day     = 10;
        public int Minute  = 10;
        public int SunRender;
        public int MoonRender;
        public float MoonOffset;
        public int StarRender ;
        public float StarOffset ;
        public int Aurora;
        public int GalaxyTexIndex;

        /// <summary>
        /// Nothing in this class fills GalaxyTex from GalaxyTexture or GalaxyTexCube from
        /// GalaxyCubeTexture; each field is set on its own.
        /// </summary>
        public string GalaxyTexture;
        public Texture GalaxyTex;
        public string GalaxyCubeTexture;
        public Texture GalaxyTexCube;
        public float GalaxyOffset ;

        public float DayVolume ;
        public float NigntVolume;

        public string weather_logo ;
        public string weather_name;
        /// <summary>
        /// Only the first call constructs the object; every later call returns that same object, so
        /// a change made by one caller is seen by all.
        /// </summary>
        public static VoxWeatherUIData GetInstance()
        {
            if (_instance==null)
            {
                _instance = new VoxWeatherUIData();
            }
            return _instance;
        }
    }
}
