using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace AnimalEditor.Common
{
    #region data classes
    /// <summary>
    /// Collider Data by dynamic bone 
    /// </summary>
    public class DynamicBoneColliderData
    {
        /// <summary>
        /// （可选）
        /// Collider名字
        /// </summary>
        [XmlAttribute("Name")]
        public string Name = "";

        /// <summary>
        /// （可选）
        /// collider碰撞体中心
        /// </summary>
        public Vector3 Center = Vector3.zero;

        /// <summary>
        /// （可选）
        /// collider碰撞体半径
        /// </summary>
        public float Radius = 0.5f;

        /// <summary>
        /// Height is a plain XML element, not an attribute, and its default of 0 is kept when the
        /// element is absent.
        /// </summary>
        public float Height = 0f;

        /// <summary>
        /// （必填）
        /// Collider的碰撞体方向类型
        /// </summary>
        [XmlAttribute("Direction")]
        public DynamicBoneEnums.Direction Direction;

        /// <summary>
        /// （必填）
        /// Collider的碰撞形体类型，内，外
        /// </summary>
        [XmlAttribute("Bound")]
        public DynamicBoneEnums.Bound Bound;
    }

    /// <summary>
    /// A single key of an AnimationCurve in serializable form: time and value, plus the incoming
    /// and outgoing tangents.
    /// </summary>
    [Serializable]
    public class AnimationCurveNodeData
    {
        [XmlAttribute]
        public float Time;

        [XmlAttribute]
        public float Value;

        [XmlAttribute]
        public float InTangent;

        [XmlAttribute]
        public float OutTangent;

        public static AnimationCurveNodeData Create()
        {
            return new AnimationCurveNodeData();
        }
    }

    public class AnimationCurverData
    {
        [XmlElement("KeyFrame")]
        public List<AnimationCurveNodeData> KeyFrames = new List<AnimationCurveNodeData>();

        public static implicit operator AnimationCurve(AnimationCurverData data)
        {
            var curver = new AnimationCurve();
            // Keys go through AddKey, which keeps the curve sorted by time, so the XML order of
            // KeyFrames need not be sorted.
            foreach (var node in data.KeyFrames)
            {
                curver.AddKey(new Keyframe(node.Time, node.Value, node.InTangent, node.OutTangent));
            }

            return curver;
        }

        /// <summary>
        /// Conversion from a null curve throws when curver.keys is read.
        /// </summary>
        public static implicit operator AnimationCurverData(AnimationCurve curver)
        {
            var data = new AnimationCurverData();

            foreach (var node in curver.keys)
            {
                data.KeyFrames.Add(new AnimationCurveNodeData
                {
                    Time = node.time,
                    Value = node.value,
                    InTangent = node.inTangent,
                    OutTangent = node.outTangent,
                });
            }

            return data;
        }
    }

    [Serializable]
    public class DynamicBoneData
    {
        /// <summary>
        ///（必填，字符串）
        /// 绑定的Root Bone，只能有一个
        /// </summary>
        public string Root;

        /// <summary>
        /// (可选)
        /// dynamic bone的更新频率
        /// </summary>
        public float UpdateRate;

        /// <summary>
        /// (可选)
        /// dynamic bone的全局数值阻尼
        /// </summary>
        public float Damping;

        /// <summary>
        /// (可选，字符串)
        /// dynamic bone局部阻尼
        /// </summary>
        public AnimationCurverData DampingDistrib;

        /// <summary>
        /// （可选）
        /// dynamic bone全局弹性
        /// </summary>
        public float Elasticity;

        /// <summary>
        /// （可选，字符串）
        /// dynamic bone局部数据
        /// </summary>
        public AnimationCurverData ElasticityDistrib;

        /// <summary>
        /// （可选）
        /// dynamic bone的全局Stiffness以及剪力弹性
        /// </summary>
        public float Stiffness;

        /// <summary>
        /// （可选，字符串）
        /// dynamic bone局部Stiffness以及剪力弹性
        /// </summary>
        public AnimationCurverData StiffnessDistrib;

        /// <summary>
        /// （可选）
        /// dynamic bone盖轻、有效
        /// </summary>
        public float Inert;

        /// <summary>
        /// （可选）
        /// dynamic bone局部变化用于模拟可遮蔽区域变化的情况
        /// </summary>
        public AnimationCurverData InertDistrib;

        /// <summary>
        /// （可选）
        /// dynamic bone碰撞体系列半径
        /// </summary>
        public float Radius;

        /// <summary>
        /// （可选，字符串）
        /// dynamic bone碰撞体半径的变化
        /// </summary>
        public AnimationCurverData RadiusDistrib;

        /// <summary>
        /// （可选）
        /// dynamic bone的自动子节点变化参数
        /// </summary>
        public float EndLength;

        /// <summary>
        /// （可选）
        /// 自动子节点
        /// </summary>
        public Vector3 EndOffset;

        /// <summary>
        /// （可选）
        /// 重力大小
        /// </summary>
        public Vector3 Gravity;

        /// <summary>
        /// （可选）
        /// 受的力大小
        /// </summary>
        public Vector3 Force;

        /// <summary>
        /// （可选）
        /// collider碰撞体，可以有多个
        /// </summary>
        [XmlElement("Collider")]
        public List<DynamicBoneColliderData> Colliders;

        /// <summary>
        /// （可选）
        /// 排除自身bone的碰撞体检测，可以有多个
        /// </summary>
        [XmlElement("Exclusion")]
        public List<string> Exclusions;

        /// <summary>
        /// （可选）
        /// dynamic bone更新时为自由状态，或者以xy为轴运动
        /// </summary>
        public DynamicBoneEnums.FreezeAxis FreezeAxis;

        /// <summary>
        /// （可选）
        /// 是否关闭远离参考对象的dynamic bone
        /// </summary>
        public bool DistantDisable;

        /// <summary>
        /// （可选）
        /// 距离计算参考对象
        /// </summary>
        public string ReferenceObject;

        /// <summary>
        /// （可选）
        /// 参考距离
        /// </summary>
        public float DistanceToObject;

        /// <summary>
        /// The defaults apply whenever an element is missing from the XML. The serializer adds list
        /// items to the lists created here.
        /// </summary>
        public DynamicBoneData()
        {
            UpdateRate = 60;
            Damping = 0.1f;
            DampingDistrib = new AnimationCurverData();

            Elasticity = 0.1f;
            ElasticityDistrib = new AnimationCurverData();

            Stiffness = 0.1f;
            StiffnessDistrib = new AnimationCurverData();

            InertDistrib = new AnimationCurverData();

            RadiusDistrib = new AnimationCurverData();

            EndOffset = Vector3.zero;

            Gravity = Vector3.zero;

            Force = Vector3.zero;

            // A fresh instance starts with no colliders. When XML is read, the Collider
            // elements are added to this list, so a loaded config has exactly the colliders its
            // file lists.
            Colliders = new List<DynamicBoneColliderData>();
            
            Exclusions = new List<string>();

            // The default reference distance is 20 units. It only matters when DistantDisable is
            // set.
            DistanceToObject = 20f;
        }

    }
    #endregion

    /// <summary>
    /// dynamicbone配置文件
    /// </summary>
    public class DynamicBoneConfig
    {
        /// <summary>
        /// Part is runtime-only and is never written to XML.
        /// </summary>
        [XmlIgnore]
        public int Part = 0;

        [XmlElement("DynamicBone")]
        public List<DynamicBoneData> DynamicBoneDatas = new List<DynamicBoneData>();

        public static DynamicBoneConfig LoadFromXml(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(DynamicBoneConfig));
            using (StringReader reader = new StringReader(xml))
            {
                return serializer.Deserialize(reader) as DynamicBoneConfig;
            }
        }

        /// <summary>
        /// ToString gives the XML form of the config, not a short label.
        /// </summary>
        public override string ToString()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(DynamicBoneConfig));
            StringBuilder writer = new StringBuilder();
            using (StringWriter stringWriter = new StringWriter(writer))
            {
                serializer.Serialize(stringWriter, this);
                return writer.ToString();
            }
        }
    }
}
