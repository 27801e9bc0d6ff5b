using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Tests.GarreLorTests;
using Tests.NSSequence;
using UnityEngine;

namespace Tests.WeatherModuleTests
{
    /// <summary>
    /// The weather resources the tests load: a Tenkoku style template (the sky prefab, a colour ramp, a rain sound and a
    /// skybox shader), a dynamic weather config naming it, and a static sky (a cubemap and a cloud effect). Written as
    /// local files (ids are paths, for the builders over a LocalLoader) or published on the resource platform's stand-in.
    /// </summary>
    public static class WeatherSamples
    {
        public const string TenkokuPrefab = "GameObject: Tenkoku DynamicSky\n  GameObject: AMBIENT_SOUNDS\n  GameObject: fxLightning\n"
            + "  GameObject: planetSaturn\n  GameObject: planetVenus\n  GameObject: planetMercury\n  GameObject: planetUranus\n"
            + "  GameObject: planetJupiter\n  GameObject: planetNeptune\n  GameObject: planetMars\n  GameObject: StarRenderSystem\n"
            + "  GameObject: Tenkoku_Sky\n    Component: UnityEngine.Camera\n  GameObject: Tenkoku_SkyFog\n    Component: UnityEngine.Camera\n"
            + "  GameObject: Tenkoku_Library\n  GameObject: LIGHT_World\n    Component: UnityEngine.Light\n      type: Directional\n";

        public static byte[] Zip(params object[] nameAndContent)
        {
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                for (int i = 0; i + 1 < nameAndContent.Length; i += 2)
                {
                    var data = nameAndContent[i + 1] as byte[] ?? Encoding.UTF8.GetBytes((string)nameAndContent[i + 1]);
                    using (var s = zip.CreateEntry((string)nameAndContent[i]).Open()) s.Write(data, 0, data.Length);
                }
            return ms.ToArray();
        }

        public static byte[] Png()
        {
            var tex = new Texture2D(4, 2);
            return tex.EncodeToPNG();
        }

        /// <summary>The template's asset files by key (prefab, ramp, rain, shader).</summary>
        public static Dictionary<string, byte[]> TemplateAssets()
        {
            return new Dictionary<string, byte[]>
            {
                ["prefab"] = Zip("Tenkoku.prefab", TenkokuPrefab),
                ["ramp"] = Png(),
                ["rain"] = Zip("rain.wav", SequenceScene.Wav(0.5f)),
                ["shader"] = Zip("Tenkoku-Skybox.shader", ""),
            };
        }

        /// <summary>A WeatherSystemResourceData naming the assets by id (or path).</summary>
        public static string Template(IDictionary<string, string> ids)
        {
            return new JObject
            {
                ["prefab"] = new JObject { ["tenkokuObject"] = ids["prefab"] },
                ["texture"] = new JObject { ["distortTex"] = "", ["masterRamp"] = ids["ramp"], ["starMap"] = "" },
                ["other"] = new JObject { ["starData"] = "", ["flare"] = "" },
                ["audio"] = new JObject { ["dayAmbient"] = "", ["nightAmbient"] = "", ["rain"] = ids["rain"], ["windAmbient"] = "", ["windHigh"] = "", ["windLow"] = "",
                    ["thunderClose"] = new JArray(), ["thunderDistant"] = new JArray(), ["thunderMedium"] = new JArray() },
                ["shader"] = new JObject { ["skyboxElek"] = ids["shader"], ["skyboxLegacy"] = "", ["temporalReprojection"] = "", ["velocityBuffer"] = "",
                    ["skyElekScatter"] = ids["shader"], ["fxFog"] = "", ["sunShafts"] = "", ["blur"] = "" },
            }.ToString();
        }

        /// <summary>A dynamic weather config (WeatherSystemData) on the template: 21 June 2020, 18:30, rain 0.7.</summary>
        public static string Weather(string templateId)
        {
            return new JObject
            {
                ["name"] = "Rainy evening", ["version"] = "1.0.0", ["resourceGUID"] = templateId,
                ["currentYear"] = 2020, ["currentMonth"] = 6, ["currentDay"] = 21, ["currentHour"] = 18, ["currentMinute"] = 30,
                ["setLatitude"] = 39.9, ["skyBrightness"] = 1.5, ["weather_RainAmt"] = 0.7, ["weather_WindDir"] = 200,
            }.ToString();
        }

        public static Dictionary<string, byte[]> StaticAssets()
        {
            return new Dictionary<string, byte[]>
            {
                ["sky"] = Zip("Sky.cubemap", ""),
                ["clouds"] = Zip("Clouds.prefab", "GameObject: Clouds\n  Component: UnityEngine.MeshRenderer\n"),
            };
        }

        /// <summary>A static sky (StaticSkyboxData): the cubemap, exposure 1.3, a sun light, one effect 10 up, a blue ambient sky, linear fog.</summary>
        public static string StaticSky(string skyId, string cloudsId)
        {
            return "{\"name\":\"Clear noon\",\"version\":\"1.0.0\",\"skyboxType\":1,\"hdr\":\"" + skyId + "\","
                + "\"tintColor\":{\"r\":0.5,\"g\":0.5,\"b\":0.5,\"a\":1},\"exposure\":1.3,\"rotation\":45,"
                + "\"lights\":[{\"name\":\"Sun\",\"isEnable\":true,\"lightType\":1,\"intensity\":1.2,\"color\":{\"r\":1,\"g\":0.9,\"b\":0.8,\"a\":1},"
                + "\"scale\":{\"x\":1,\"y\":1,\"z\":1}}],"
                + "\"effects\":[{\"guid\":\"" + cloudsId + "\",\"position\":{\"x\":0,\"y\":10,\"z\":0},\"scale\":{\"x\":1,\"y\":1,\"z\":1},\"isBindCamera\":false}],"
                + "\"ambientSource\":1,\"ambientIntensity\":1.1,\"skyColor\":{\"r\":0.2,\"g\":0.4,\"b\":0.9,\"a\":1},\"enableFog\":true,\"fogMode\":1,\"fogDensity\":0.02,"
                + "\"fogColor\":{\"r\":0.7,\"g\":0.7,\"b\":0.8,\"a\":1},\"enableRef\":false}";
        }

        /// <summary>The samples as files in folder: returns the paths of template.json, weather.json and static.json.</summary>
        public static (string template, string weather, string staticSky) WriteLocal(string folder)
        {
            Directory.CreateDirectory(folder);
            var ids = new Dictionary<string, string>();
            foreach (var asset in TemplateAssets().Concat(StaticAssets()))
            {
                string path = Path.Combine(folder, asset.Key + (asset.Key == "ramp" ? ".png" : ".assetbundle"));
                File.WriteAllBytes(path, asset.Value);
                ids[asset.Key] = path;
            }
            string template = Path.Combine(folder, "template.json"), weather = Path.Combine(folder, "weather.json"), staticSky = Path.Combine(folder, "static.json");
            File.WriteAllText(template, Template(ids));
            File.WriteAllText(weather, Weather(template));
            File.WriteAllText(staticSky, StaticSky(ids["sky"], ids["clouds"]));
            return (template, weather, staticSky);
        }

        /// <summary>
        /// The samples published under fresh ids: returns the ids of the weather config, its template and the static sky.
        /// The configs are the resources' source and config files (the module fetches them as CONFIG_FILE, the builders as
        /// SOURCE_FILE), the assets their source files.
        /// </summary>
        public static (string weather, string template, string staticSky) Publish(ResPlatformFixture platform)
        {
            var ids = new Dictionary<string, string>();
            foreach (var asset in TemplateAssets().Concat(StaticAssets()))
            {
                ids[asset.Key] = Guid.NewGuid().ToString();
                platform.Publish(ids[asset.Key], asset.Key + (asset.Key == "ramp" ? ".png" : ".assetbundle"), asset.Value);
            }
            string template = Guid.NewGuid().ToString(), weather = Guid.NewGuid().ToString(), staticSky = Guid.NewGuid().ToString();
            PublishConfig(platform, template, "template.json", Template(ids));
            PublishConfig(platform, weather, "weather.json", Weather(template));
            PublishConfig(platform, staticSky, "static.json", StaticSky(ids["sky"], ids["clouds"]));
            return (weather, template, staticSky);
        }

        public static void PublishConfig(ResPlatformFixture platform, string id, string name, string text)
        {
            string path = "/edu/esp/assets/" + id + ".pkg/" + name;
            platform.PutFile(path, Encoding.UTF8.GetBytes(text));
            var file = new JObject { ["location"] = "${ref-path}" + path };
            platform.Send("POST", platform.ResHost + "/v0.6/assets/" + id, new JObject
            {
                ["title"] = name,
                ["life_cycle"] = new JObject { ["version"] = "v0.1", ["status"] = "CREATED" },
                ["tech_info"] = new JObject { ["source"] = file, ["config"] = file.DeepClone() },
            });
        }
    }
}
