using UnityEngine;

namespace quadario.Weather.Tenkoku
{
    /// <summary>
    /// The assets a WeatherSystemResourceData names, once TenkokuResourceBuilder has loaded them: the sky
    /// prefab, its textures, star data, flare, sounds, shaders and the two skybox materials made from
    /// their shaders. A field whose path was empty stays null.
    /// </summary>
    public struct Resource
    {
        public GameObject tenkoku;

        public Texture2D distortTex;
        public Texture2D masterRamp;
        public Texture2D starMap;

        public string starData;
        public Flare flare;

        public AudioClip rain;
        public AudioClip windAmbient;
        public AudioClip windHigh;
        public AudioClip windLow;
        public AudioClip dayAmbient;
        public AudioClip nightAmbient;
        public AudioClip[] thunderClose;
        public AudioClip[] thunderDistant;
        public AudioClip[] thunderMedium;

        public Shader sunShafts;
        public Shader temporalReprojection;
        public Shader velocityBuffer;
        public Shader skyElekScatter;
        public Shader fxFog;
        public Shader blur;
        public Material skyboxElek;
        public Material skyboxLegacy;
    }
}
