using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;
using CommonIk.Core;

namespace AnimalEditor.Common
{
    [Serializable]
    public class LookAtIKInfo : IListableItem
    {
        /// <summary>
        /// ElementName is the identifier of the entry, required by IListableItem.
        /// </summary>
        [XmlElement(ElementName = "ElementName")]
        public string ElementName { get; set; }

        /// <summary>
        /// 目标地址
        /// </summary>
        [XmlElement(ElementName = "Head")]
        public string Head;

        [XmlArray("Spines"), XmlArrayItem("Spine")]
        public List<string> Spines = new List<string>();

        [XmlArray("Eyes"), XmlArrayItem("Eye")]
        public List<string> Eyes = new List<string>();

        /// <summary>
        /// 身体的权重
        /// </summary>
        [XmlElement(ElementName = "BodyWeight")]
        public float BodyWeight = 0.5f;

        /// <summary>
        /// 头的权重
        /// </summary>
        [XmlElement(ElementName = "HeadWeight")]
        public float HeadWeight = 0.5f;

        /// <summary>
        /// 眼睛的权重
        /// </summary>
        [XmlElement(ElementName = "EyesWeight")]
        public float EyesWeight = 0.5f;

        /// <summary>
        /// 移动的程度
        /// </summary>
        [XmlElement(ElementName = "ClampWeightHead")]
        public float ClampWeightHead = 0.5f;

        /// <summary>
        /// 移动程度的眼睛
        /// </summary>
        [XmlElement(ElementName = "ClampWeightEyes")]
        public float ClampWeightEyes = 0.5f;

        /// <summary>
        /// 圆度
        /// </summary>
        [XmlElement(ElementName = "ClampSmoothing")]
        public int ClampSmoothing = 2;
        /// <summary>
        /// The default spine weight curve runs from 0.3 at time 0 to 1 at time 1.
        /// </summary>
        [XmlElement(ElementName = "SpineWeightCurve")]
        public AnimationCurve SpineWeightCurve = new AnimationCurve(new Keyframe(0, 0.3f), new Keyframe(1, 1));
        [XmlElement(ElementName = "SpineTargetOffset")]
        public Vector3 SpineTargetOffset;
    }

    [Serializable]
    public class GroundingInfo : IListableItem
    {
        [XmlElement(ElementName = "ElementName")]
        public string ElementName { get; set; }

        /// <summary>
        /// Layers to let feet step on.
        /// </summary>
        [XmlElement(ElementName = "layers")]
        public int layers;

        /// <summary>
        /// The movement speed of the feet.
        /// </summary>
        [XmlElement(ElementName = "footSpeed")]
        public float footSpeed = 2.5f;

        /// <summary>
        /// The sphere cast radius of the feet. Make sure not to use a value for the radius that could cause clipping in the floor when the feet try to adapt.
        /// </summary>
        [XmlElement(ElementName = "footRadius")]
        public float footRadius = 0.15f;

        /// <summary>
        /// How much to predict the position of hips and feet based on current character velocity?
        /// </summary>
        [XmlElement(ElementName = "prediction")]
        public float prediction = 0.05f;

        /// <summary>
        /// Maximum vertical distance between the floor plane and either foot when simulating a step over-step. This defines the maximum height of an over-step.
        /// </summary>
        [XmlElement(ElementName = "maxStep")]
        public float maxStep;
        [XmlElement(ElementName = "heightOffset")]
        public float heightOffset;
        /// <summary>
        /// Vertical distance from sole to ankle. 
        /// </summary>
        [XmlElement(ElementName = "footCenterOffset")]
        public float footCenterOffset;

        /// <summary>
        /// Should the foot transforms be rotated?
        /// </summary>
        [XmlElement(ElementName = "rotateSolver")]
        public bool rotateSolver;

        /// <summary>
        /// Weight of foot rotations.
        /// </summary>
        [XmlElement(ElementName = "footRotationWeight")]
        public float footRotationWeight = 1f;

        /// <summary>
        /// The speed of feet rotations.
        /// </summary>
        [XmlElement(ElementName = "footRotationSpeed")]
        public float footRotationSpeed = 7f;

        /// <summary>
        /// Determines how much the pelvis will get pulled down if one of the feet don't reach the ground
        /// </summary>
        [XmlElement(ElementName = "pelvisDamper")]
        public float pelvisDamper;

        /// <summary>
        /// The weight of dampening the pelvis movement with feet weights.
        /// </summary>
        [XmlElement(ElementName = "lowerPelvisWeight")]
        public float lowerPelvisWeight = 1f;

        /// <summary>
        /// The movement speed of the characte
        /// </summary>
        [XmlElement(ElementName = "pelvisSpeed")]
        public float pelvisSpeed = 5f;

        /// <summary>
        /// How much to raise the character when stepping over something? This is done by pulling down the feet.
        /// </summary>
        [XmlElement(ElementName = "liftPelvisWeight")]
        public float liftPelvisWeight;

        /// <summary>
        /// Maximum rotation of the hips and feet direction.
        /// </summary>
        [XmlElement(ElementName = "maxFootRotationAngle")]
        public float maxFootRotationAngle = 45f;

        /// <summary>
        /// The sphere cast radius of reading the floor plane from the pelvis. Keep this near the same radius as the belly of your character.
        /// </summary>
        [XmlElement(ElementName = "rootSphereCastRadius")]
        public float rootSphereCastRadius = 0.1f;

        /// <summary>
        /// Simulation quality. Add more penetration checks and sphere cast checks.
        /// </summary>
        [XmlElement(ElementName = "quality")]
        public Quality quality;

        /// <summary>
        /// This field defaults to true, unlike the other bools in this class, so a missing element
        /// still enables it.
        /// </summary>
        [XmlElement(ElementName = "overstepFallsDown")]
        public bool overstepFallsDown = true;
    }

    [Serializable]
    public class QuarGrounderInfo : IListableItem
    {
        [XmlElement(ElementName = "ElementName")]
        public string ElementName { get; set; }

        /// <summary>
        /// Weight of rotating the spine towards the ground.
        /// </summary>
        [XmlElement(ElementName = "weight")]
        public float weight;

        /// <summary>
        /// The front and back groundings are set up separately and each starts from the
        /// GroundingInfo defaults.
        /// </summary>
        [XmlElement(ElementName = "backGrounding")]
        public GroundingInfo backGrounding = new GroundingInfo();

        [XmlElement(ElementName = "frontGrounding")]
        public GroundingInfo frontGrounding = new GroundingInfo();

        /// <summary>
        /// Two slots are allocated for each pair of legs, both null until filled. When XML contains
        /// the array, the deserialized content replaces them.
        /// </summary>
        [XmlArray("frontLegs"), XmlArrayItem("frontLeg")]
        public string[] frontLegs = new string[2];

        [XmlArray("backLegs"), XmlArrayItem("backLeg")]
        public string[] backLegs = new string[2];

        /// <summary>
        /// Max offset of the leg IK target positions.
        /// </summary>
        [XmlElement(ElementName = "maxLegOffset")]
        public float maxLegOffset;

        /// <summary>
        /// Max offset of the leg IK target positions.
        /// </summary>
        [XmlElement(ElementName = "maxForeLegOffset")]
        public float maxForeLegOffset;

        /// <summary>
        /// Weight of body rotation
        /// </summary>
        [XmlElement(ElementName = "rootRotationWeight")]
        public float rootRotationWeight;

        /// <summary>
        /// Min rotation spine X axies
        /// </summary>
        [XmlElement(ElementName = "minRootRotation")]
        public float minRootRotation;

        /// <summary>
        /// Max rotation spine X axies
        /// </summary>
        [XmlElement(ElementName = "maxRootRotation")]
        public float maxRootRotation;

        /// <summary>
        /// Movement speed of spine rotation
        /// </summary>
        [XmlElement(ElementName = "rootRotationSpeed")]
        public float rootRotationSpeed;

        /// <summary>
        /// Weight of maintainHeadRotation
        /// </summary>
        [XmlElement(ElementName = "maintainHeadRotationWeight")]
        public float maintainHeadRotationWeight;

        /// <summary>
        /// characterRoot transform
        /// </summary>
        [XmlElement(ElementName = "characterRoot")]
        public string characterRootBone;

        /// <summary>
        /// Assign the character pelvis transform.
        /// </summary>
        [XmlElement(ElementName = "pelvis")]
        public string pelvis;

        /// <summary>
        /// Assign the character lastSpineBone transform.
        /// </summary>
        [XmlElement(ElementName = "lastSpineBone")]
        public string lastSpineBone;

        /// <summary>
        /// head bone transform
        /// </summary>
        [XmlElement(ElementName = "head")]
        public string head;
    }

    [Serializable]
    public class LimbIKInfo : IListableItem
    {
        [XmlElement(ElementName = "ElementName")]
        public string ElementName { get; set; }

        [XmlElement(ElementName = "fixTransforms")]
        public bool fixTransforms;

        /// <summary>
        /// 目标点
        /// </summary>
        [XmlElement(ElementName = "target")]
        public string target;

        /// <summary>
        /// Weight IK body part
        /// </summary>
        [XmlElement(ElementName = "IKPositionWeight")]
        public float IKPositionWeight = 1;

        /// <summary>
        /// Weight IK rotation between the target and effector transform
        /// </summary>
        [XmlElement(ElementName = "IKRotationWeight")]
        public float IKRotationWeight = 1;

        /// <summary>
        /// root to third bone
        /// </summary>
        [XmlElement(ElementName = "bone1")]
        public string bone1;

        /// <summary>
        /// second bone
        /// </summary>
        [XmlElement(ElementName = "bone2")]
        public string bone2;

        /// <summary>
        /// target
        /// </summary>
        [XmlElement(ElementName = "bone3")]
        public string bone3;

        /// <summary>
        /// target
        /// </summary>
        [XmlElement(ElementName = "goal")]
        public AvatarIKGoal goal;

        /// <summary>
        /// IK rotation objective
        /// </summary>
        [XmlElement(ElementName = "IKRotation")]
        public QuaternionConfig IKRotation = new QuaternionConfig();

        /// <summary>
        /// Weight maintain rotation of third bone
        /// </summary>
        [XmlElement(ElementName = "maintainRotationWeight")]
        public float maintainRotationWeight = 1;

        /// <summary>
        /// Bending modifier
        /// </summary>
        [XmlElement(ElementName = "bendModifier")]
        public BendModifier bendModifier;

        /// <summary>
        /// Bend Goal
        /// </summary>
        [XmlElement(ElementName = "bendGoal")]
        public string bendGoal;

        /// <summary>
        /// Normal of the bend for BendToTargetWeight and 
        /// </summary>
        [XmlElement(ElementName = "bendNormal")]
        public Vertex3Config bendNormal = new Vertex3Config();

        /// <summary>
        /// Weight of bending
        /// </summary>
        [XmlElement(ElementName = "bendModifierWeight")]
        public float bendModifierWeight = 1;


        /// <summary>
        /// tag is an optional free-form label and is serialized like the other fields.
        /// </summary>
        [XmlElement(ElementName = "tag")]
        public string tag;
    }

    [Serializable]
    public class MultiGrounderInfo : IListableItem
    {
        [XmlElement(ElementName = "ElementName")]
        public string ElementName { get; set; }

        /// <summary>
        /// The weight of the feet IK.
        /// </summary>
        [XmlElement(ElementName = "weight")]
        public float weight;

        /// <summary>
        /// grounding info
        /// </summary>
        [XmlElement(ElementName = "Grounding")]
        public GroundingInfo Grounding = new GroundingInfo();

        /// <summary>
        /// leg name
        /// </summary>
        [XmlArray(ElementName = "Legs"),XmlArrayItem(ElementName = "Leg")]
        public string[] Legs = new string[0];

        /// <summary>
        /// Maximum angle to allow the spine to rotate towards the ground.
        /// </summary>
        [XmlElement(ElementName = "rootRotationWeight")]
        public float rootRotationWeight;

        /// <summary>
        /// Root movement speed
        /// </summary>
        [XmlElement(ElementName = "rootRotationSpeed")]
        public float rootRotationSpeed;

        /// <summary>
        /// Both bone references are stored as name strings and resolved elsewhere.
        /// </summary>
        [XmlElement(ElementName = "characterRoot")]
        public string characterRoot;

        [XmlElement(ElementName = "pelvis")]
        public string pelvis;
    }

    [Serializable]
    public class boneInfo
    {
        /// <summary>
        /// 骨骼名字
        /// </summary>
        [XmlElement(ElementName = "name")]
        public string name;

        /// <summary>
        /// Each bone's weight defaults to 1, which is full influence in the chain.
        /// </summary>
        [XmlElement(ElementName = "weight")]
        public float weight = 1;
    }

    [Serializable]
    public class CCDIKInfo : IListableItem
    {
        [XmlElement(ElementName = "ElementName")]
        public string ElementName { get; set; }
        /// <summary>
        /// 是否生效
        /// </summary>
        [XmlElement(ElementName = "fixTransforms")]
        public bool fixTransforms;

        /// <summary>
        /// 权重
        /// </summary>
        [XmlElement(ElementName = "weight")]
        public float weight = 1;

        /// <summary>
        /// 线性误差
        /// </summary>
        [XmlElement(ElementName = "tolerance")]
        public float tolerance;

        /// <summary>
        /// 最大迭代次数
        /// </summary>
        [XmlElement(ElementName = "maxIterations")]
        public int maxIterations;

        /// <summary>
        /// 骨骼列表
        /// </summary>
        [XmlArray(ElementName = "bones")]
        [XmlArrayItem(ElementName = "bone")]
        public boneInfo[] bones = new boneInfo[0];
        /// <summary>
        /// 是否使用旋转限制
        /// </summary>
        [XmlElement(ElementName = "useRotationLimits")]
        public bool useRotationLimits;
        /// <summary>
        /// 是否是2D
        /// </summary>
        [XmlElement(ElementName = "is2D")]
        public bool is2D;
    }

    [Serializable]
    public class AngleLimitInfo : IListableItem
    {
        [XmlElement(ElementName = "ElementName")]
        public string ElementName { get; set; }
        /// <summary>
        /// 可以选择的角度轴向
        /// </summary>
        [XmlElement(ElementName = "axis")]
        public Vector3 axis;

        /// <summary>
        /// 目标点
        /// </summary>
        [XmlElement(ElementName = "target")]
        public string targetBone;

        /// <summary>
        /// 最小范围
        /// </summary>
        [XmlElement(ElementName = "min")]
        public float min;

        /// <summary>
        /// 最大范围
        /// </summary>
        [XmlElement(ElementName = "max")]
        public float max;
    }

    [Serializable]
    public class IKConfig
    {
        /// <summary>
        /// Categorys exists only at runtime and is never saved with the config.
        /// </summary>
        [XmlIgnore]
        public List<IKSolverCategory> Categorys;

        [XmlArray("LookAtIKInfos"), XmlArrayItem("LookAtIKInfo")]
        public LookAtIKInfo[] LookAtIkInfos = new LookAtIKInfo[0];

        [XmlArray("QuarGrounders"), XmlArrayItem("QuarGrounder")]
        public QuarGrounderInfo[] QuarGrounderInfos = new QuarGrounderInfo[0];

        [XmlArray("MultiGrounders"), XmlArrayItem("MultiGrounder")]
        public MultiGrounderInfo[] MultiGrounderInfos = new MultiGrounderInfo[0];

        [XmlArray(ElementName = "LimbDatas"), XmlArrayItem(ElementName = "Limb")]
        public LimbIKInfo[] LimbInfos = new LimbIKInfo[0];
        /// <summary>
        /// The arrays start empty rather than null, so code that iterates over them needs no null
        /// check on a fresh instance.
        /// </summary>
        [XmlArray(ElementName = "CCDIKDatas"), XmlArrayItem(ElementName = "CCDIK")]
        public CCDIKInfo[] CCDIKInfos = new CCDIKInfo[0];

        [XmlArray(ElementName = "AngleLimits"), XmlArrayItem(ElementName = "Limit")]
        public AngleLimitInfo[] AngleLimitInfos = new AngleLimitInfo[0];


        /// <summary>
        /// Picks the IKConfig element out of a larger text. It looks first for a bare opening tag,
        /// then for one that carries attributes, and ends the cut at the first closing tag. It
        /// returns null when either end is missing.
        /// </summary>
        public static IKConfig LoadFromXml(string xml)
        {
            var rootTag = "<IKConfig>";
            int index = xml.IndexOf(rootTag);
            if (index == -1)
            {
                // This fallback also matches longer tags that begin with this prefix.
                rootTag = "<IKConfig";
                index = xml.IndexOf(rootTag);
            }
            var lastIndex = xml.IndexOf("</IKConfig>");
            if (index == -1 || lastIndex == -1)
            {
                return null;
            }
            // The cut includes the closing tag. For example, with an opening tag at 10 and a
            // closing tag at 50, the length is 40 + 11 = 51.
            string xmlStr = xml.Substring(index, lastIndex - index + "</IKConfig>".Length);

            // Vector3 is passed as an extra known type so that the Vector3 fields can be handled.
            XmlSerializer serializer = new XmlSerializer(typeof(IKConfig), new Type[] { typeof(Vector3) });

            IKConfig config;
            using (StringReader reader = new StringReader(xmlStr))
            {
                config = serializer.Deserialize(reader) as IKConfig;
            }
            return config;
        }

        public string ToXml()
        {   
            XmlSerializer serializer = new XmlSerializer(typeof(IKConfig), new Type[] { typeof(Vector3) });
            StringBuilder xml = new StringBuilder();
            using (StringWriter writer = new StringWriter(xml))
            {
                serializer.Serialize(writer, this);
                return xml.ToString();
            }
        }

        /// <summary>
        /// ToString returns the full XML and builds a new serializer on each call.
        /// </summary>
        public override string ToString()
        {
            return this.ToXml();
        }
    }
}
