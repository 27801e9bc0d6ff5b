// Stand-in for the Tenkoku Dynamic Sky asset (third-party, served by no registry): the components 087's TenkokuBuilder
// adds to the sky prefab and the members 087 and 156 set and read. They keep their settings as data; nothing is
// simulated or drawn (the sky's clock does not run, no particles, sounds or lightning). Compiled into 087 (see its
// csproj): the module holds 087's FogType and LightParam, as in the Unity project, where both are one assembly.
using quadario.Weather.Tenkoku;
using UnityEngine;

namespace Tenkoku.Core
{
    /// <summary>The sky's settings (date, time, place, colours, clouds, weather, sound) and the assets it was built with.</summary>
    public class TenkokuModule : MonoBehaviour
    {
        public static Shader skyelek;

        /// <summary>The resource id the sky was made from (empty for a sky made from a prefab).</summary>
        public string tenkokuResId = "";
        public bool useAutoTime;

        public TenkokuCalculations calcComponent;
        public TenkokuLib libComponent;
        public AudioClip audioWind;
        public AudioClip audioTurb1;
        public AudioClip audioTurb2;
        public AudioClip audioRain;
        public AudioClip audioAmbDay;
        public AudioClip audioAmbNight;
        public Texture2D colorRamp;
        public Flare flareObject;
        public Texture2D galaxyTex;

        public bool adjustOvercastAmbient;
        public bool allowMultiLights;
        public Gradient ambColorGradient = new Gradient();
        public Gradient ambDayGradient = new Gradient();
        public Gradient ambLightGradient = new Gradient();
        public float ambientDayAmt;
        public float ambientNightAmt;
        public int ambientTypeIndex;
        public float atmosphereDensity;
        public int atmosphereModelTypeIndex;
        public float auroraIntensity;
        public float auroraLatitude;
        public float auroraSpeed;
        public int auroraTypeIndex;
        public bool autoDateSync;
        public bool autoFog;
        public bool autoTime;
        public bool autoTimeSync;
        public int cameraTypeIndex;
        public Gradient cloudAmbGradient = new Gradient();
        public float cloudDetail;
        public bool cloudEffect;
        public float cloudFreq;
        public Gradient cloudGradient = new Gradient();
        public bool cloudLinkToTime;
        public float cloudQuality;
        public Color32 colorAmbient;
        public Color32 colorFog;
        public Color32 colorOverlay;
        public Color32 colorSky;
        public Color32 colorSkyboxGround;
        public Color32 colorSkyboxMie;
        public int colorTypeIndex;
        public int currentDay;
        public int currentHour;
        public int currentMinute;
        public int currentMonth;
        public int currentSecond;
        public int currentYear;
        public AnimationCurve curveAmbDay24 = new AnimationCurve();
        public AnimationCurve curveAmbDayYR = new AnimationCurve();
        public AnimationCurve curveAmbNight24 = new AnimationCurve();
        public AnimationCurve curveAmbNightYR = new AnimationCurve();
        public bool disableMSA;
        public bool enableAutoAdvance;
        public bool enableDST;
        public bool enableFog;
        public bool enableProbe;
        public bool enableSoundFX;
        public bool enableTimeAdjust;
        public float fadeDistance;
        public float fogAtmosphere;
        public float fogDensity;
        public float fogDistance;
        public float fogObscurance;
        public FogType fogType;
        public float galaxyIntensity;
        public float galaxyPos;
        public int galaxyTexIndex;
        public int galaxyTypeIndex;
        public Gradient horizGradient = new Gradient();
        public float horizonDensity;
        public float horizonDensityHeight;
        public int lightLayer;
        public LightParam lightWorldParam = new LightParam();
        public Color32 lightningColor;
        public Transform manualCamera;
        public float mieAmount;
        public float mieMnAmount;
        public float minimumHeight;
        public float moonBright;
        public Gradient moonGradient = new Gradient();
        public Color32 moonHorizColor;
        public float moonPos;
        public float moonSat;
        public float moonSize;
        public int moonTypeIndex;
        public float nightBrightness;
        public bool nightFill;
        public float overallVolume;
        public float planetIntensity;
        public float precipQuality;
        public float reflectionProbeFPS;
        public float setLatitude;
        public float setLongitude;
        public float setRotation;
        public int setTZOffset;
        public float skyBrightness;
        public Gradient skyGradient = new Gradient();
        public float starIntensity;
        public float starPos;
        public int starTypeIndex;
        public float sunBright;
        public Gradient sunGradient = new Gradient();
        public float sunRayIntensity;
        public float sunRayLength;
        public float sunSat;
        public float sunSize;
        public int sunTypeIndex;
        public bool sun_RayBool;
        public float systemTime;
        public Gradient temperatureGradient = new Gradient();
        public float timeCompression;
        public AnimationCurve timeCurves = new AnimationCurve();
        public bool useAmbient;
        public bool useAutoFX;
        public bool useFSAliasing;
        public bool useLegacyClouds;
        public bool useSunFlare;
        public bool useSunRays;
        public bool useTemporalAliasing;
        public float volumeAmbDay;
        public float volumeAmbNight;
        public float volumeRain;
        public float volumeThunder;
        public float volumeTurb1;
        public float volumeTurb2;
        public float volumeWind;
        public int weatherTypeIndex;
        public float weather_FogAmt;
        public float weather_FogHeight;
        public float weather_OvercastAmt;
        public float weather_OvercastDarkeningAmt;
        public float weather_RainAmt;
        public float weather_SnowAmt;
        public float weather_TransitionTime;
        public float weather_WindAmt;
        public float weather_WindDir;
        public float weather_autoForecastTime;
        public float weather_cloudAltoStratusAmt;
        public float weather_cloudCirrusAmt;
        public float weather_cloudCumulusAmt;
        public float weather_cloudScale;
        public float weather_cloudSpeed;
        public bool weather_forceUpdate;
        public float weather_humidity;
        public float weather_lightning;
        public float weather_lightningDir;
        public float weather_lightningRange;
        public float weather_rainbow;
        public float weather_temperature;

        /// <summary>The number of days in the month (1-12) of the year: 28 or 29 in February by the Gregorian leap rule.</summary>
        public int RecalculateLeapYear(int month, int year)
        {
            if (month == 2)
                return (year % 4 == 0 && year % 100 != 0) || year % 400 == 0 ? 29 : 28;
            return month == 4 || month == 6 || month == 9 || month == 11 ? 30 : 31;
        }
    }

    public class TenkokuCalculations : MonoBehaviour { }

    public class TenkokuGlobalSound : MonoBehaviour
    {
        public AudioClip audioWind;
        public AudioClip audioTurb1;
        public AudioClip audioTurb2;
        public AudioClip audioRain;
        public AudioClip audioAmbDay;
        public AudioClip audioAmbNight;
    }

    public class TenkokuLightningFX : MonoBehaviour
    {
        public GameObject[] thunderObjects;
        public AudioClip[] audioThunderNear;
        public AudioClip[] audioThunderDist;
        public AudioClip[] audioThunderMed;
    }

    public class ParticlePlanetHandler : MonoBehaviour
    {
        public bool planetReset;
        public string planetName;
        public float planetVis;
        public Color planetColor;
        public float planetSize;
        public Vector3 planetOffset;
    }

    public class ParticleStarfieldHandler : MonoBehaviour
    {
        public bool starReset;
        public int numParticles;
        public float baseSize;
        public float setSize;
        public float constellationSize;
        public Color starBrightness;
        public Vector3 offset;
        public float starDistance;
        public string fileData;
    }

    public class TenkokuCameraTools : MonoBehaviour
    {
        public enum tenCamToolType { skybox, sky }

        public RenderTexture renderTexDiff;
        public tenCamToolType cameraType;
    }

    /// <summary>The sky prefab's parts, by which the module finds them.</summary>
    public class TenkokuLib : MonoBehaviour
    {
        public Material skyMaterialElek;
        public Material skyMaterialLegacy;
        public WindZone tenkokuWindObject;
        public Transform tenkokuWindTrans;
        public ReflectionProbe tenkokuReflectionObject;
        public Transform worldlightObject;
        public Transform sunlightObject;
        public Transform sunSphereObject;
        public Transform sunObject;
        public Transform eclipseObject;
        public Transform moonSphereObject;
        public Transform moonObject;
        public Transform moonlightObject;
        public Transform skyObject;
        public Transform starfieldObject;
        public Transform starGalaxyObject;
        public ParticleStarfieldHandler starRenderSystem;
        public ParticleSystemRenderer starParticleSystem;
        public ParticlePlanetHandler planetObjMars;
        public ParticlePlanetHandler planetObjMercury;
        public ParticlePlanetHandler planetObjVenus;
        public ParticlePlanetHandler planetObjJupiter;
        public ParticlePlanetHandler planetObjSaturn;
        public ParticlePlanetHandler planetObjUranus;
        public ParticlePlanetHandler planetObjNeptune;
        public ParticleSystemRenderer planetRendererSaturn;
        public ParticleSystemRenderer planetRendererJupiter;
        public ParticleSystemRenderer planetRendererNeptune;
        public ParticleSystemRenderer planetRendererUranus;
        public ParticleSystemRenderer planetRendererMercury;
        public ParticleSystemRenderer planetRendererVenus;
        public ParticleSystemRenderer planetRendererMars;
        public Transform planetTransSaturn;
        public Transform planetTransJupiter;
        public Transform planetTransNeptune;
        public Transform planetTransUranus;
        public Transform planetTransMercury;
        public Transform planetTransVenus;
        public Transform planetTransMars;
        public Transform nightSkyLightObject;
        public Transform fillLightObject;
        public TenkokuGlobalSound ambientSoundObject;
        public ParticleSystem rainSystem;
        public ParticleSystem rainFogSystem;
        public ParticleSystem rainSplashSystem;
        public ParticleSystem snowSystem;
        public ParticleSystem fogSystem;
        public Transform auroraObjectTransform;
        public MeshRenderer renderObjectAurora;
        public Light lightObjectFill;
        public Light lightObjectNight;
        public Light lightObjectWorld;
        public MeshRenderer renderObjectMoon;
        public MeshRenderer renderObjectGalaxy;
        public ParticleSystemRenderer renderObjectRain;
        public ParticleSystemRenderer renderObjectRainSplash;
        public ParticleSystemRenderer renderObjectRainFog;
        public ParticleSystemRenderer renderObjectFog;
        public ParticleSystemRenderer renderObjectSnow;
        public ParticleSystem particleObjectRainFog;
        public ParticleSystem particleObjectRainSplash;
        public ParticleSystem particleObjectFog;
        public Transform cloudPlaneObject;
        public MeshRenderer renderObjectCloudPlane;
        public Transform cloudSphereObject;
        public MeshRenderer renderObjectCloudSphere;
        public Light lightningLight;
        public Transform lightningTrans;
        public LineRenderer lightningLine;
        public Transform lightningLineTrans;
        public Camera fogCameraCam;
        public Effects.TenkokuSkyBlur fogCameraBlur;
    }
}

namespace Tenkoku.Effects
{
    public class TenkokuSkyBlur : MonoBehaviour
    {
        public int downSample;
        public float blurSpread;
        public Shader blurShader;
        public Material material;
    }

    public class TenkokuSkyFog : MonoBehaviour
    {
        public static Shader fogShader;
    }

    public class TenkokuSunShafts : MonoBehaviour
    {
        public static Shader sunShafts;
    }
}

public class Tenkoku_TemporalReprojection : MonoBehaviour
{
    public static Shader reprojectionShader;
}

public class Tenkoku_VelocityBuffer : MonoBehaviour
{
    public static Shader velocityShader;
}
