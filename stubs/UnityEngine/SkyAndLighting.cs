// Part of the Unity engine stand-in (stubs/UnityEngine): the lighting and sky types the weather parts (085-087, 156)
// set: the rest of Light's settings, ReflectionProbe, Cubemap, Flare, WindZone, ParticleSystem and its renderer,
// MeshRenderer, Gradient, RenderSettings' ambient and reflection settings and Camera.targetTexture. They keep their
// data; nothing is lit or drawn. In a bundle (a zip), a file NAME.cubemap loads as a Cubemap, NAME.shader as the
// shader of that name, NAME.flare as a Flare, and a .wav or .ogg file as an AudioClip.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
    public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }

    public partial class Light
    {
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public float intensity { get; set; } = 1f;
        public float bounceIntensity { get; set; } = 1f;
        public LightShadows shadows { get; set; }
        public float shadowStrength { get; set; } = 1f;
        public Rendering.LightShadowResolution shadowResolution { get; set; } = Rendering.LightShadowResolution.FromQualitySettings;
        public float shadowBias { get; set; } = 0.05f;
        public float shadowNormalBias { get; set; } = 0.4f;
        public float shadowNearPlane { get; set; } = 0.2f;
        public float cookieSize { get; set; } = 10f;
        public LightRenderMode renderMode { get; set; }
        public int cullingMask { get; set; } = -1;
    }

    public partial class ReflectionProbe : Behaviour
    {
        public Color backgroundColor { get; set; }
        public float blendDistance { get; set; } = 1f;
        public bool boxProjection { get; set; }
        public Vector3 center { get; set; }
        public Rendering.ReflectionProbeClearFlags clearFlags { get; set; } = Rendering.ReflectionProbeClearFlags.Skybox;
        public int cullingMask { get; set; } = -1;
        public float farClipPlane { get; set; } = 1000f;
        public bool hdr { get; set; } = true;
        public int importance { get; set; } = 1;
        public float intensity { get; set; } = 1f;
        public Rendering.ReflectionProbeMode mode { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public Rendering.ReflectionProbeRefreshMode refreshMode { get; set; }
        public int resolution { get; set; } = 128;
        public float shadowDistance { get; set; } = 100f;
        public Vector3 size { get; set; } = new Vector3(10, 10, 10);
        public Rendering.ReflectionProbeTimeSlicingMode timeSlicingMode { get; set; }
        public Texture customBakedTexture { get; set; }
    }

    public partial class Cubemap : Texture { }

    public sealed partial class Flare : Object { }

    public partial class WindZone : Component { }

    public sealed partial class ParticleSystem : Component { }

    public sealed partial class ParticleSystemRenderer : Renderer { }

    public partial class MeshRenderer : Renderer { }

    public partial class Camera
    {
        /// <summary>
        /// This only stores the texture and nothing is drawn into it; Unity's camera renders into
        /// that texture instead of the screen.
        /// </summary>
        public RenderTexture targetTexture { get; set; }
    }

    public sealed partial class RenderSettings
    {
        /// <summary>The flat ambient colour: the engine's one value with ambientSkyColor.</summary>
        public static Color ambientLight { get { return ambientSkyColor; } set { ambientSkyColor = value; } }
        public static Cubemap customReflection { get; set; }
        public static int defaultReflectionResolution { get; set; } = 128;
        public static float reflectionIntensity { get; set; } = 1f;
        public static int reflectionBounces { get; set; } = 1;
        public static Rendering.DefaultReflectionMode defaultReflectionMode { get; set; }
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
    }

    /// <summary>Colour and alpha keys, kept sorted by time.</summary>
    [Serializable]
    public partial class Gradient
    {
        [SerializeField] List<GradientColorKey> m_ColorKeys = new List<GradientColorKey>();
        [SerializeField] List<GradientAlphaKey> m_AlphaKeys = new List<GradientAlphaKey>();

        public GradientColorKey[] colorKeys { get { return m_ColorKeys.ToArray(); } set { m_ColorKeys = (value ?? new GradientColorKey[0]).OrderBy(k => k.time).ToList(); } }
        public GradientAlphaKey[] alphaKeys { get { return m_AlphaKeys.ToArray(); } set { m_AlphaKeys = (value ?? new GradientAlphaKey[0]).OrderBy(k => k.time).ToList(); } }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }
    }

    /// <summary>A bundle's sky assets by extension (see the top of this file).</summary>
    internal static class SkyAssets
    {
        internal static Type TypeOf(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".cubemap": return typeof(Cubemap);
                case ".shader": return typeof(Shader);
                case ".flare": return typeof(Flare);
                case ".wav": case ".ogg": return typeof(AudioClip);
                default: return null;
            }
        }

        internal static Object FromBundle(string key, byte[] data, Type type, Dictionary<string, Object> loaded)
        {
            Type assetType = TypeOf(key);
            if (!type.IsAssignableFrom(assetType)) return null;
            Object o;
            if (loaded.TryGetValue(key, out o) && o) return o;
            string name = Path.GetFileNameWithoutExtension(key);
            if (assetType == typeof(Shader)) o = Shader.Find(name);
            else if (assetType == typeof(AudioClip)) o = AudioClipReader.Read(name, data);
            else o = assetType == typeof(Cubemap) ? (Object)new Cubemap() : new Flare();
            if (o == null) return null;
            o.name = name;
            loaded[key] = o;
            return o;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum LightShadowResolution { FromQualitySettings = -1, Low = 0, Medium = 1, High = 2, VeryHigh = 3 }
    public enum ReflectionProbeClearFlags { Skybox = 1, SolidColor = 2 }
    public enum ReflectionProbeMode { Baked = 0, Realtime = 1, Custom = 2 }
    public enum ReflectionProbeRefreshMode { OnAwake = 0, EveryFrame = 1, ViaScripting = 2 }
    public enum ReflectionProbeTimeSlicingMode { AllFacesAtOnce = 0, IndividualFaces = 1, NoTimeSlicing = 2 }
    public enum DefaultReflectionMode { Skybox = 0, Custom = 1 }
}
