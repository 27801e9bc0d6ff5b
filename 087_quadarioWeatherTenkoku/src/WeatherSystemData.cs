/*
 * Holds a set of weather-system settings with defaults and converts it to and from JSON as one
 * flat object using Unity's JsonUtility. Field initializers give most fields their defaults and
 * create empty curves and gradients. The constructor then gives five curves and ten gradients
 * fixed keys. LoadByJson and ToJson convert between an instance and JSON text, and ToString
 * returns the same JSON. LightParam groups shadow settings, is held in lightWorldParam, and can be
 * duplicated with Clone.
 */
using System;
using UnityEngine;

namespace quadario.Weather.Tenkoku {
    /// <summary>
    /// Marking the class Serializable lets JsonUtility write and read LightParam as a nested object
    /// inside WeatherSystemData's JSON.
    /// </summary>
    [Serializable]
    public class LightParam : ICloneable {
        public LightShadows shadows = LightShadows.Soft;
        /// <summary>
        /// FromQualitySettings leaves the shadow resolution to the project's quality settings
        /// instead of fixing one value for this light.
        /// </summary>
        public UnityEngine.Rendering.LightShadowResolution shadowResolution = UnityEngine.Rendering.LightShadowResolution.FromQualitySettings;
        public float shadowStrength = 0.6f;
        public float shadowBias = 0.05f;
        public float shadowNormalBias = 0.4f;
        public float shadowNearPlane = 0.2f;

        /// <summary>
        /// Copies each of the six fields into a new instance. All of them are enums or floats, so
        /// the copy shares nothing with the source, and later edits to either one stay separate. A
        /// field added to the class must also be copied here, or clones will carry that field's
        /// default.
        /// </summary>
        public LightParam Clone() {
            var result = new LightParam();
            result.shadows = shadows;
            result.shadowResolution = shadowResolution;
            result.shadowStrength = shadowStrength;
            result.shadowBias = shadowBias;
            result.shadowNormalBias = shadowNormalBias;
            result.shadowNearPlane = shadowNearPlane;
            return result;
        }

        /// <summary>
        /// The explicit interface implementation forwards to the typed Clone, so a caller using
        /// ICloneable gets the same field-by-field copy, returned as object.
        /// </summary>
        object ICloneable.Clone() {
            return Clone();
        }
    }

    public class WeatherSystemData {
        /// <summary>
        /// Field initializers run before this body, so every curve and gradient field already holds
        /// an instance here. SetCurves replaces the curves, while SetGradient calls SetKeys on the
        /// existing Gradient objects. That call would fail if a gradient field lost its
        /// initializer.
        /// </summary>
        public WeatherSystemData() {
            SetCurves();
            SetGradient();
        }

        /// <summary>
        /// Parses JSON into a new instance with JsonUtility.FromJson. Any exception thrown while
        /// parsing is caught: a fixed error message is logged and null is returned, so callers must
        /// check for null before using the result.
        /// </summary>
        public static WeatherSystemData LoadByJson(string json) {
            try {
                return JsonUtility.FromJson<WeatherSystemData>(json);
            } catch (Exception) {
                Debug.LogError("天气系统json数据存在错误");
                return null;
            }
        }

        /// <summary>
        /// Serializes the public fields with JsonUtility, and the text can be passed back to
        /// LoadByJson. lightWorldParam appears as a nested object because LightParam is marked
        /// Serializable.
        /// </summary>
        public string ToJson() {
            return JsonUtility.ToJson(this);
        }

        /// <summary>
        /// Returns the full JSON, so logging an instance or joining it into a string serializes
        /// every field each time.
        /// </summary>
        public override string ToString() {
            return ToJson();
        }

        /// <summary>
        /// Replaces the five curves made by the field initializers with fixed keyframes.
        /// Keyframe(time, value) gives zero tangents, so a run between equal values stays flat. For
        /// example, timeCurves is 1 from time 0 to 1. curveAmbDay24 is 0 up to 0.2, eases to 1 by
        /// 0.3, holds 1 until 0.6 and eases back to 0 by 0.75. curveAmbNightYR gets the same six
        /// keys as curveAmbDay24.
        /// </summary>
        private void SetCurves() {
            timeCurves = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));//时间流速K
            curveAmbDay24 = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(0.2f, 0.0f), new Keyframe(0.3f, 1.0f), new Keyframe(0.6f, 1), new Keyframe(0.75f, 0.0f), new Keyframe(1.0f, 0.0f));//白天环境光强度-昼夜变化
            curveAmbDayYR = new AnimationCurve(new Keyframe(1f, 1f), new Keyframe(1f, 1f));//白天环境光强度-年变化
            curveAmbNight24 = new AnimationCurve(new Keyframe(1f, 1f), new Keyframe(0.2f, 1f), new Keyframe(0.3f, 0.0f), new Keyframe(0.6f, 0.0f), new Keyframe(0.75f, 1.0f), new Keyframe(1.0f, 1.0f));//夜晚环境光强度-昼夜变化
            curveAmbNightYR = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(0.2f, 0.0f), new Keyframe(0.3f, 1.0f), new Keyframe(0.6f, 1.0f), new Keyframe(0.75f, 0.0f), new Keyframe(1.0f, 0.0f));//夜晚环境光强度-年变化
        }
        /// <summary>
        /// Fills the ten gradients, each with its own color keys and a shared full-opacity alpha
        /// layout. Gradient.Evaluate blends between neighbouring keys and returns the first or last
        /// key's color outside their range. So cloudGradient evaluated at 0.3 gives black, because
        /// its first key sits at about 0.463. Unity's Gradient holds at most eight color keys, so
        /// each array here must stay within that.
        /// </summary>
        private void SetGradient() {
            //云光颜色
            var gck01 = new GradientColorKey[5];
            gck01[0].color = new Color32(0, 0, 0, 255); gck01[0].time = 0.4632639f;
            gck01[1].color = new Color32(204, 49, 3, 255); gck01[1].time = 0.51419854f;
            gck01[2].color = new Color32(249, 38, 0, 0); gck01[2].time = 0.57395285f;
            gck01[3].color = new Color32(255, 216, 44, 0); gck01[3].time = 0.63859004f;
            gck01[4].color = new Color32(255, 255, 255, 0); gck01[4].time = 0.66514075f;
            // SetKeys replaces any keys the gradient already had, so calling SetGradient again
            // resets all ten gradients to these values. Opacity comes only from the alpha keys
            // passed with the colors, not from the Color32 alpha bytes.
            cloudGradient.SetKeys(gck01, GradientAlphaKey());
            //云影颜色
            var gck02 = new GradientColorKey[6];
            gck02[0].color = new Color32(0, 0, 0, 255); gck02[0].time = 0.48285648f;
            gck02[1].color = new Color32(53, 58, 54, 255); gck02[1].time = 0.52986956f;
            gck02[2].color = new Color32(128, 141, 130, 0); gck02[2].time = 0.5504387f;
            gck02[3].color = new Color32(214, 135, 53, 0); gck02[3].time = 0.56317997f;
            gck02[4].color = new Color32(212, 192, 150, 0); gck02[4].time = 0.5857023f;
            gck02[5].color = new Color32(255, 255, 255, 0); gck02[5].time = 0.60430306f;
            cloudAmbGradient.SetKeys(gck02, GradientAlphaKey());
            //日晕颜色
            var gck03 = new GradientColorKey[6];
            gck03[0].color = new Color32(0, 0, 0, 255); gck03[0].time = 0.40273136f;
            gck03[1].color = new Color32(33, 29, 32, 255); gck03[1].time = 0.42801556f;
            gck03[2].color = new Color32(62, 23, 0, 0); gck03[2].time = 0.45249104f;
            gck03[3].color = new Color32(255, 154, 96, 0); gck03[3].time = 0.48972306f;
            gck03[4].color = new Color32(255, 226, 178, 0); gck03[4].time = 0.52889293f;
            gck03[5].color = new Color32(255, 254, 251, 0); gck03[5].time = 0.59324026f;
            sunGradient.SetKeys(gck03, GradientAlphaKey());
            //地平线大气颜色
            var gck04 = new GradientColorKey[5];
            gck04[0].color = new Color32(26, 63, 78, 255); gck04[0].time = 0.38504615f;
            gck04[1].color = new Color32(108, 111, 108, 255); gck04[1].time = 0.4815137f;
            gck04[2].color = new Color32(112, 113, 112, 0); gck04[2].time = 0.5289387f;
            gck04[3].color = new Color32(131, 190, 237, 0); gck04[3].time = 0.63263905f;
            gck04[4].color = new Color32(193, 227, 254, 0); gck04[4].time = 0.72669566f;
            horizGradient.SetKeys(gck04, GradientAlphaKey());
            //天空颜色
            var gck05 = new GradientColorKey[4];
            gck05[0].color = new Color32(2, 2, 2, 255); gck05[0].time = 0.32877088f;
            gck05[1].color = new Color32(79, 92, 107, 255); gck05[1].time = 0.40112916f;
            gck05[2].color = new Color32(79, 92, 107, 0); gck05[2].time = 0.48824292f;
            gck05[3].color = new Color32(193, 226, 254, 0); gck05[3].time = 0.6061036f;
            skyGradient.SetKeys(gck05, GradientAlphaKey());
            //环境色
            var gck06 = new GradientColorKey[6];
            gck06[0].color = new Color32(0, 1, 1, 255); gck06[0].time = 0.39667353f;
            gck06[1].color = new Color32(44, 65, 71, 255); gck06[1].time = 0.43569085f;
            gck06[2].color = new Color32(118, 108, 108, 0); gck06[2].time = 0.48311588f;
            gck06[3].color = new Color32(139, 175, 184, 0); gck06[3].time = 0.54946214f;
            gck06[4].color = new Color32(165, 200, 210, 0); gck06[4].time = 0.5984283f;
            gck06[5].color = new Color32(184, 167, 136, 0); gck06[5].time = 0.8285954f;
            ambColorGradient.SetKeys(gck06, GradientAlphaKey());
            //月光颜色
            var gck07 = new GradientColorKey[3];
            gck07[0].color = new Color32(112, 151, 178, 255); gck07[0].time = 0.4538033f;
            gck07[1].color = new Color32(204, 213, 221, 255); gck07[1].time = 0.6735332f;
            gck07[2].color = new Color32(204, 213, 221, 0); gck07[2].time = 0.6382391f;
            moonGradient.SetKeys(gck07, GradientAlphaKey());
            //白天环境光颜色
            var gck08 = new GradientColorKey[3];
            gck08[0].color = new Color32(0, 0, 0, 255); gck08[0].time = 0.3909819f;
            gck08[1].color = new Color32(255, 255, 255, 255); gck08[1].time = 0.50505835f;
            gck08[2].color = new Color32(255, 255, 255, 0); gck08[2].time = 0.504860f;
            ambDayGradient.SetKeys(gck08, GradientAlphaKey());
            //环境光颜色
            var gck09 = new GradientColorKey[3];
            gck09[0].color = new Color32(0, 0, 0, 255); gck09[0].time = 0.4489357f;
            gck09[1].color = new Color32(255, 255, 255, 255); gck09[1].time = 0.5501335f;
            gck09[2].color = new Color32(255, 255, 255, 0); gck09[2].time = 0.6197757f;
            ambLightGradient.SetKeys(gck09, GradientAlphaKey());
            //气温变化色
            var gck10 = new GradientColorKey[4];
            gck10[0].color = new Color32(206, 229, 255, 255); gck10[0].time = 0.14985885f;
            gck10[1].color = new Color32(255, 255, 255, 255); gck10[1].time = 0.38295567f;
            gck10[2].color = new Color32(255, 255, 255, 0); gck10[2].time = 0.65720606f;
            gck10[3].color = new Color32(255, 218, 124, 0); gck10[3].time = 0.8579843f;
            temperatureGradient.SetKeys(gck10, GradientAlphaKey());
        }
        /// <summary>
        /// Builds a new two-key alpha array with opacity 1 at times 0 and 1, so every gradient
        /// filled by SetGradient evaluates as fully opaque. The method shares its name with Unity's
        /// GradientAlphaKey struct. A call with parentheses resolves to this method, while the
        /// array and element types still refer to the struct.
        /// </summary>
        GradientAlphaKey[] GradientAlphaKey() {
            var gak = new GradientAlphaKey[2];
            gak[0].alpha = 1f; gak[0].time = 0;
            gak[1].alpha = 1f; gak[1].time = 1;
            return gak;
        }

        //通用
        public string name;                                     //系统名称
        public string version = "v1.11.0";                      //系统版本存档数
        public string resourceGUID = "";                        //系统id信息
        /// <summary>
        /// The date and clock fields are plain integers with no range checks in this class, so JSON
        /// can load any value into them.
        /// </summary>
        public int currentYear = 2018;								//年
        public int currentMonth = 3;								//月
        public int currentDay = 15;									//日
        public int currentHour = 13;                                //时
        public int currentMinute = 13;                              //分
        public int currentSecond = 13;                              //秒
        public float setLatitude = 26f;								//纬度
        /// <summary>
        /// With no initializer, a new instance starts at longitude 0 with a time zone offset of 0
        /// and daylight saving off.
        /// </summary>
        public float setLongitude;                                  //经度

        //引擎类
        public int setTZOffset;									    //时区
        public bool enableDST;										//是否启用夏时令
        public bool autoTimeSync;								    //自动时间同步
        public bool autoDateSync;                                   //自动日期同步
        public float timeCompression = 100f;						//时间流逝压缩比
        public bool autoTime = false;                               //自动时间流速
        /// <summary>
        /// This empty curve is replaced by a constant-1 curve when the constructor runs SetCurves.
        /// </summary>
        public AnimationCurve timeCurves = new AnimationCurve();    //时间流速

        //引擎
        public int cameraTypeIndex = 0;                             //镜头类型
        public Transform manualCamera;                              //镜头类型为指定镜头时使用
        public int ambientTypeIndex;    			                //环境光类型
        public float minimumHeight; 	                            //星空和星球计算的最小高度（世界坐标单位）
        public int lightLayer = -1;									//灯光层
        public bool enableProbe = true;								//是否启用 反射探针
        /// <summary>
        /// At 0.5 frames per second, the probe limit works out to one refresh every 2 seconds.
        /// </summary>
        public float reflectionProbeFPS = 0.5f;						//反射探针的FPS限制
        public bool allowMultiLights;                               //允许多个灯光
        public float setRotation = 180f;                            //灯光在N轴周围旋转
        public bool useFSAliasing;                                  //使用 全屏抗锯齿
        public bool useAutoFX = true;                               //使用 自动效果
        public bool useTemporalAliasing = true;                     //使用 临时抗锯齿
        public bool disableMSA = true;                              //禁用 MSAA
        public float cloudQuality = 0.6f;                           //云品质
        public float cloudFreq = 1.0f;                              //云频率
        public bool cloudLinkToTime = false;                        //云时间流速跟随
        public float cloudDetail = 1.0f;                            //云计算时采样细节
        public bool useLegacyClouds = false;						//使用 旧云系统
        public float precipQuality = 1f;							//降水量质量
        //系统
        public int colorTypeIndex;                                  //气候颜色类型
        public int sunTypeIndex;                                    //日晕规格类型
        public int moonTypeIndex;                                   //月规格类型
        public float moonPos;                                       //月亮的位置在某一天0-1
        public int starTypeIndex;                                   //星点的规格类型
        public float starPos;                                       //星的位置 0-1
        public bool enableAutoAdvance = true;                       //启用 自动推进
        /// <summary>
        /// The default 34200 seconds is 9.5 hours, which is 09:30. The range 0 to 86399 covers the
        /// 86400 seconds of one day.
        /// </summary>
        public float systemTime = 34200;		                	//时间（以秒为单位：0-86399）
        public int auroraTypeIndex;                                 //极光系统类型
        public int galaxyTypeIndex;                                 //银河系统规格
        public float galaxyPos;                                     //银河系统位置
        public int galaxyTexIndex;                                  //银河系统纹理类型
        public int atmosphereModelTypeIndex;                        //大气模型类型
        //色彩
        public Gradient temperatureGradient = new Gradient();       //气温变化色
        public Color32 colorOverlay = new Color32(255, 255, 255, 255);                   //新渲染所有内容的色调颜色（晴朗）
        public Gradient cloudGradient = new Gradient();             //云光的颜色
        public Gradient cloudAmbGradient = new Gradient();          //阴影云的颜色
        public Gradient sunGradient = new Gradient();               //日晕颜色
        public Gradient horizGradient = new Gradient();             //地平线大气的颜色
        public Gradient skyGradient = new Gradient();               //天空的颜色
        public Gradient ambColorGradient = new Gradient();          //环境颜色
        public Color32 colorSky = new Color32(199, 235, 253, 65);                          //天空色彩
        public Gradient moonGradient = new Gradient();              //月光颜色
        public Gradient ambDayGradient = new Gradient();            //白天环境光颜色
        public Gradient ambLightGradient = new Gradient();          //环境光颜色（光照向量）
        public Color32 colorAmbient = new Color32(0, 0, 0, 60);                          //环境光颜色
        public float ambientDayAmt = 0.4f;							//白天环境光强度
        public float ambientNightAmt = 1.0f;						//夜晚环境光强度
        public bool useAmbient = true;								//使用 环境光
        public bool adjustOvercastAmbient = true;					//使用 调整云影（阴天）
        public Color32 colorSkyboxMie = new Color32(255, 255, 255, 255);                         //天空大气的颜色
        public Color32 colorSkyboxGround = new Color32(28, 23, 17, 255);                        //天空的底色
        public Color32 lightningColor = new Color32(175, 198, 206, 128);                        //闪电颜色
        public Color32 moonHorizColor = new Color32(255, 69, 0, 218);                           //月亮地平线颜色
        public float sunBright = 1f;								//日晕亮度
        public float sunSat = 1f;									//日晕饱和度
        public float skyBrightness = 1f;
        public float mieAmount = 0.2f;								//天空乳白度
        public float sunSize = 0.02f;								//日晕大小
        public float moonBright = 1f;								//月亮亮度
        public float moonSat = 1f;									//月亮饱和度
        public float nightBrightness = 0.134f;
        public float mieMnAmount = 0.3f;							//星点乳白度
        public float moonSize = 0.02f;								//月球大小
        public float starIntensity = 1f;	                        //星星亮度
        public float planetIntensity = 1f;                          //星球亮度
        public float auroraLatitude = 60f;							//极光适应纬度（ -90 至 +90 ）
        public float auroraIntensity = 0.5f;						//光强度
        public float auroraSpeed = 0.5f;							//极光的动态速度
        public float galaxyIntensity = 0.1f;		                //银河系的亮度
        //大气
        public float atmosphereDensity = 0.5f;                      //大气密度
        public float horizonDensity = 2f;                           //地平线密度
        public float horizonDensityHeight = 0.34f;                  //地平线密度高度
        public bool enableFog = true;                               //启用 雾
        public bool autoFog;                                        //自动雾
        public float fogAtmosphere = 10f;                           //雾气
        public float fogDistance = 1500f;                           //雾距离
        public float fadeDistance = 1f;                             //淡出距离
        public float fogObscurance = 1f;                            //雾遮蔽
        public Color32 colorFog = new Color32(118, 168, 204, 129);  //雾颜色
        public float fogDensity = 1f;                               //雾密度
        public FogType fogType = FogType.Linear;                    //雾类型
        public bool useSunRays = true;                              //使用 阳光挥刷（体积光）
        public float sunRayIntensity = 0.2f;                        //阳光縚的强度
        public float sunRayLength = 0.2f;                           //阳光的长度
        public bool useSunFlare = true;                             //使用 阳光耀斑

        //天气部分
        public int weatherTypeIndex;                                //使用的天气类型索引
        public float weather_cloudAltoStratusAmt;			        //云覆盖范围
        public float weather_cloudCirrusAmt;                        //卷层云覆盖的量
        public float weather_cloudCumulusAmt;		                //累积云覆盖范围
        public float weather_OvercastAmt;                           //与正常状态相比，阴天阴天的量
        public float weather_OvercastDarkeningAmt = 1f;		        //将日光变暗的阴沉云的数量
        public float weather_RainAmt;		                        //下雨的量
        public float weather_SnowAmt;		                        //下雪的量
        public float weather_FogAmt;                                //有雾的量
        public float weather_FogHeight;                             //高于地平线的雾量
        public float weather_cloudScale = 8.0f;			            //在大气层内采用的云形状比例
        public float weather_cloudSpeed = 0.038f;			        //云的速度及其旋转方向
        public float weather_WindAmt;		                        //风的强度
        public float weather_WindDir = 280f;	                    //风的方向
        public float weather_lightningDir = 110f;			        //闪电闪方向
        public float weather_lightningRange = 180f;			        //最大的闪电范围
        public float weather_lightning;			                    //闪电因子
        public float weather_rainbow;		                        //彩虹出现的因素
        public float weather_temperature;			                //所选天气系统的温度
        public float weather_humidity;			                    //湿度值
        public float weather_autoForecastTime = 0.01f;				//天气预报时间
        public float weather_TransitionTime = 60f;	                //天气预测过渡时间
        public bool weather_forceUpdate;		                    //强制天气系统更新的标志
        
        //声效部分
        public bool enableSoundFX = true;		    //启用声效
        public bool enableTimeAdjust = true;		//启用 自动匹配音量
        public float overallVolume = 1f;			//总音量
        public float volumeWind = 0.935f;			//风的音量
        public float volumeTurb1 = 0.44f;			//紊流音量1
        public float volumeTurb2 = 0.44f;			//紊流音量2
        public float volumeRain = 0.438f;			//雨水音量
        public float volumeThunder = 1f;			//雷声音量
        public float volumeAmbDay = 0.484f;			//白天环境音量
        /// <summary>
        /// This curve and the next three start empty here and receive their keyframes from
        /// SetCurves, which overwrites these initial instances.
        /// </summary>
        public AnimationCurve curveAmbDay24 = new AnimationCurve();			//白天音量音量与每日比较的曲线
        public AnimationCurve curveAmbDayYR = new AnimationCurve();			//白天音量与回合次数相对的变化曲线
        public float volumeAmbNight = 0.506f;		//夜晚环境音量
        public AnimationCurve curveAmbNight24 = new AnimationCurve();		//夜晚音量与每日比较的变化曲线
        public AnimationCurve curveAmbNightYR = new AnimationCurve();		//夜晚音量与回合次数相对的变化曲线
        /// <summary>
        /// lightWorldParam is a reference, so assigning it to another instance shares one
        /// LightParam between them. Use Clone to give the other owner its own copy.
        /// </summary>
        public LightParam lightWorldParam = new LightParam();       //世界灯光参数
        //特效部分
        public bool cloudEffect = true;                     //开启云特效
        public bool sun_RayBool = true;                     //开启阳光特效
        public bool nightFill = true;                       //开启夜晚补充图层（星星）
    }
}
