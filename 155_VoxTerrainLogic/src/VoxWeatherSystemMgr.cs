/*
 * Keeps the weather UI settings and writes them out as JSON. Start publishes the component as the
 * static instance, builds opaque black-to-white gradient keys and fetches the shared
 * VoxWeatherUIData. SaveDataToJson then serializes that data with each listed tint replaced by an
 * RRGGBBAA hex string, and HexToColor reads that hex format back.
 */
using System;
using TerrainCommon;
using UnityEngine;
namespace VoxTerrainLogic
{
    public class VoxWeatherSystemMgr : MonoBehaviour
    {
        public static VoxWeatherSystemMgr instance;

        public VoxelTerrainCore.VoxWeatherUIData uiData;

        private GradientAlphaKey[] colAlpha;
        private GradientColorKey[] colSun;
        private GradientColorKey[] colMoon;
        private GradientColorKey[] colHorizon;

        /// <summary>
        /// 天气效果等
        /// </summary>
        public GameObject m_goTenkoku;

        private void Start()
        {
            // Assigned in Start, so IsInit and Active report false until the first Start has run;
            // a later instance overwrites an earlier one.
            instance = this;

            colAlpha = new GradientAlphaKey[2]{
                new GradientAlphaKey{ alpha = 1.0F, time = 0.0F },
                new GradientAlphaKey{ alpha = 1.0F, time = 1.0F }};

            colSun = new GradientColorKey[2]{
                new GradientColorKey{ color = Color.black, time = 0.0F},
                new GradientColorKey{ color = Color.white, time = 1.0F}};

            colMoon = new GradientColorKey[2]{
                new GradientColorKey{ color = Color.black, time = 0.0F},
                new GradientColorKey{ color = Color.white, time = 1.0F}};

            colHorizon = new GradientColorKey[2]{
                new GradientColorKey{ color = Color.black, time = 0.0F},
                new GradientColorKey{ color = Color.white, time = 1.0F}};

            uiData = VoxelTerrainCore.VoxWeatherUIData.GetInstance();
        }

        public static bool IsInit()
        {
            if (instance == null)
            {
                return false;
            }
            return true;
        }

        // 天候系统激活状态
        public bool Active
        {
            // False when no instance has started or no weather object is set; otherwise it is the
            // object's own active flag, which stays true even if a parent is inactive.
            get => (null == instance) == true ? false : (null == m_goTenkoku == true ? false : m_goTenkoku.activeSelf);
            set
            {
                if (null == m_goTenkoku) return;

                m_goTenkoku.SetActive(value);
            }
        }

        // 保存天候UI数据到Json文件
        public void SaveDataToJson(string jsonName)
        {
            // Points one level above Application.dataPath; a jsonName of storm gives
            // data/weather/Template/storm.json there.
            string path = Application.dataPath + @"/../data/weather/Template/" + jsonName + ".json";

            if (uiData != null)
            {
                // JsonUtility writes colors as r/g/b/a objects, so the text is reparsed with
                // LitJson to overwrite those fields with hex strings; nothing is written when
                // uiData is null.
                LitJson.JsonData sonObj = LitJson.JsonMapper.ToObject(JsonUtility.ToJson(uiData));

                sonObj["FogTint"] = ColorToHex(uiData.FogTint);

                sonObj["LightningTint"] = ColorToHex(uiData.LightningTint);

                sonObj["SunTnit"] = ColorToHex(uiData.SunTnit);

                sonObj["SunScattering"] = ColorToHex(uiData.SunScattering);

                sonObj["MoonTint"] = ColorToHex(uiData.MoonTint);

                sonObj["OverallTint"] = ColorToHex(uiData.OverallTint);

                sonObj["SkyTint"] = ColorToHex(uiData.SkyTint);

                sonObj["HorizonTint"] = ColorToHex(uiData.HorizonTint);

                sonObj["AmbientLighting"] = ColorToHex(uiData.AmbientLighting);

                VoxelTerrainCore.JsonUtils.WriteToFile(sonObj, path);
            }

        }

        public void SaveDataToJsonByPath(string path)
        {
        }

        public void SetDataByJson(string path, Func callBack)
        {
        }

        public delegate void Func(bool isError);

        /// <summary>
        /// Emits uppercase RRGGBBAA, two digits per channel, for components in 0..1. Example: (1,
        /// 0.5, 0, 1) gives 255, 128, 0, 255, because 127.5 rounds to the even 128, so the result
        /// is FF8000FF.
        /// </summary>
        public string ColorToHex(Color color)
        {
            // 将Unity的Color值转换为0-255范围
            int r = Mathf.RoundToInt(color.r * 255);
            int g = Mathf.RoundToInt(color.g * 255);
            int b = Mathf.RoundToInt(color.b * 255);
            int a = Mathf.RoundToInt(color.a * 255);

            // 转换为16进制字符串
            return $"{r:X2}{g:X2}{b:X2}{a:X2}";
        }

        // 辅助方法：将16进制字符串转换为Unity的Color类型
        public Color HexToColor(string hex)
        {
            // 将16进制字符串转换为0-255范围的整数
            byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            // Reads the first eight characters as RRGGBBAA; a shorter string throws from
            // Substring, and a leading # fails to parse.
            byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
            byte a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);

            // 转换为0-1范围的浮点数并创建Color对象
            float rf = r / 255f;
            float gf = g / 255f;
            float bf = b / 255f;
            float af = a / 255f;

            // FF8000FF comes back as (1, about 0.502, 0, 1), so a round trip can move a component
            // by up to 1/510.
            return new Color(rf, gf, bf, af);
        }
    }
}
