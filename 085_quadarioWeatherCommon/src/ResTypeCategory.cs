/*
 * Holds one string entry per resource category and builds an instance from XML text with
 * XmlSerializer. No root or element attributes are given. The XML root must therefore be named
 * ResTypeCategory, and each child element fills the public field of the same name. Elements that
 * are absent leave their fields null.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace quadario.Weather.Common
{
    //资源类型
    [System.Serializable]
    public class ResTypeCategory
    {
        public string prefab;
        public string weather_Shader;
        public string audio;
        public string weather_Texture;
        public string staticSkyConfig;
        public string dynamicSkyConfig;
        public string resConfig;
        public string weatherModuleConfig;
        public string other;
        public string cubeMap;
        public string skyboxModuleConfig;

        /// <summary>
        /// Field names are the XML element names, so renaming a field stops existing XML from
        /// filling it.
        /// </summary>
        public string Res_StaticModel; //静态模型
        public string Res_DynamicModel; //动态模型
        public string Res_Animation; //骨骼动画
        public string Res_Terrain; //地形
        public string Res_Cubemap; //环境贴图
        public string Res_Effect; //特效
        public string Res_Audio; //音频
        public string Res_Video; //视频
        public string Res_Video360; //全景视频
        public string Res_Picture; //图片
        public string Res_Picture360; //全景图片
        public string Res_VRProject; //VR项目
        public string Res_VRParticle; //VR粒子
        public string Res_Product3D; //3D产品
        public string Res_Material; //材质
        public string Res_Texture; //贴图
        public string Res_Font; //字体
        public string Res_Shader; //Shader
        public string Res_Res_OldAnimation; //动画
        public string Res_UnityTerrain; //地形2
        public string Res_Combination; //组合物件
        public string Res_Config; //组合物件
        public string Res_PPT; //PPT
        public string Res_Font3D; //3D文字
        public string Res_CustomType; //自定义类型
        public string Res_AssetsType;//AssetsType中物体类型，每次添加一个物体类型都要添加到这个类中
                                     /// <summary>
                                     /// 从XML读取这个对象
                                     /// </summary>
                                     /// <param name="xml"></param>
                                     /// <returns></returns>
        public static ResTypeCategory LoadXml(string xml)
        {
            // A new serializer is built on every call.
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(ResTypeCategory));
            // With DTDs prohibited and no resolver, a document containing a DOCTYPE throws an
            // XmlException instead of expanding entities or fetching external content.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (var reader = XmlReader.Create(new StringReader(xml), settings))
            {
                // Malformed XML or a wrong root element makes Deserialize throw
                // InvalidOperationException, which reaches the caller.
                return serializer.Deserialize(reader) as ResTypeCategory;
            }
        }
    }
}
