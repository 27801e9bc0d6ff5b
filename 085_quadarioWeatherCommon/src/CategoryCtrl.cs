/*
 * Keeps one lazily created, shared copy of a resource-category config that is read from an XML
 * file under the streaming assets folder. It maps each ResType to one of two code strings from
 * that config: ResLibNdCode picks a library code and FormatNdCode picks a format code. The file is
 * read when an instance is constructed, so the first use of Instance does the disk read.
 */
using System.IO;
using UnityEngine;

namespace quadario.Weather.Common
{
    public class CategoryCtrl
    {
        public ResTypeCategory _categoryConfig;

        private string categoryPath = Application.streamingAssetsPath + "/Config/ResTypeCategory.xml";

        private static CategoryCtrl _instance;
        /// <summary>
        /// If the constructor throws, for example because the file is missing, nothing is cached,
        /// so the next access tries the read again.
        /// </summary>
        public static CategoryCtrl Instance => _instance ?? (_instance =new CategoryCtrl());

        /// <summary>
        /// The constructor is public, so any extra instance made with new rereads the file on its
        /// own.
        /// </summary>
        public CategoryCtrl()
        {
            _categoryConfig = ResTypeCategory.LoadXml(File.ReadAllText(categoryPath));
        }

        public string ResLibNdCode(ResType resType)
        {
            // TextAsset, AssetBundle and Flare all share the "other" code. Types not listed here,
            // such as GameObject and Other, fall through to the null return.
            switch (resType)
            {
                case ResType.AssetBundle:
                case ResType.TextAsset:
                case ResType.Flare:
                    return _categoryConfig.other;
                case ResType.CubeMap:
                    return _categoryConfig.cubeMap;
                case ResType.AudioClip:
                    return _categoryConfig.audio;
                case ResType.Weather_Shader:
                    return _categoryConfig.weather_Shader;
                case ResType.Prefab:
                    return _categoryConfig.prefab;
                case ResType.Weather_Texture:
                    return _categoryConfig.weather_Texture;
                case ResType.WeatherModuleConfig:
                    return _categoryConfig.weatherModuleConfig;
                case ResType.SkyboxModuleConfig:
                    return _categoryConfig.skyboxModuleConfig;
                case ResType.ResConfig:
                    return _categoryConfig.resConfig;
                case ResType.StaticSkyConfig:
                    return _categoryConfig.staticSkyConfig;
                case ResType.DynamicSkyConfig:
                    return _categoryConfig.dynamicSkyConfig;
            }

            return null;
        }

        public string FormatNdCode(ResType resType)
        {
            // Unlike ResLibNdCode, every type gets a value here: Prefab shares Res_StaticModel
            // with AssetBundle, GameObject and Flare, and any unlisted type falls back to
            // Res_CustomType.
            switch (resType)
            {
                case ResType.AssetBundle:
                case ResType.GameObject:
                case ResType.Flare:
                    return _categoryConfig.Res_StaticModel;
                case ResType.Weather_Texture:
                    return _categoryConfig.Res_Texture;
                case ResType.Weather_Shader:
                    return _categoryConfig.Res_Shader;
                case ResType.AudioClip:
                    return _categoryConfig.Res_Audio;
                case ResType.Prefab:
                    return _categoryConfig.Res_StaticModel;
                case ResType.TextAsset:
                    return _categoryConfig.Res_Font;
                case ResType.CubeMap:
                    return _categoryConfig.Res_Cubemap;
                case ResType.WeatherModuleConfig:
                case ResType.SkyboxModuleConfig:
                case ResType.StaticSkyConfig:
                case ResType.DynamicSkyConfig:
                    return _categoryConfig.Res_Config;

                case ResType.Other:
                default:
                    return _categoryConfig.Res_CustomType;
            }
        }
    }
}
