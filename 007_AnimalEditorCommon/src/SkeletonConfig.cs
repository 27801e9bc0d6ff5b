/*
 * Gathers the five parts of a skeleton setup that all live in one XML string: shot camera, body
 * part tuning, view camera, slot points and IK. LoadFormXml hands the whole string to each part's
 * own loader in turn. It stops at the first failure and rethrows it as an ArgumentException
 * labeled with that part. ToXml builds a Skelton root with its children in a fixed order. It
 * writes the camera and body part sections by hand and embeds the other parts' own XML.
 */
using UnityEngine;
using System.Xml.Linq;
using AnimalEditor.Common.Utils;
using System.Xml.Serialization;

namespace AnimalEditor.Common
{
    public class SkeletonConfig
    {
        public ShotCameraInfo cameraInfo;
        public AnimalPartConfig animalPartCfg;
        public CameraConfig cameraCfg;
        public SlotDefintion slotDefintion;
        public IKConfig ikConfig;

        /// <summary>
        /// 从Xml字符串读取SkeletonConfig数据
        /// </summary>
        /// <param name="xml">目标Xml</param>
        /// <returns>解析出来的SkeletonConfig数据</returns>
        public static SkeletonConfig LoadFormXml(string xml)
        {
            // Each loader parses the full string itself, so the order below only decides which
            // failing section is reported first.
            SkeletonConfig skeletonConfig = new SkeletonConfig();
            try
            {
                skeletonConfig.cameraInfo = ShotCameraInfo.LoadFormXml(xml);
            }
            catch (System.Exception e)
            {
                // The original exception is kept as InnerException. The message carries the whole
                // xml, so it can be very long.
                throw new System.ArgumentException(string.Format("截图摄影机配置错误: {0}, xml:{1}", e.Message, xml), e);
            }
            try
            {
                skeletonConfig.animalPartCfg = AnimalPartConfig.LoadFormXml(xml);
            }
            catch (System.Exception e)
            {
                throw new System.ArgumentException(string.Format("体型调节配置错误: {0}, xml:{1}", e.Message, xml), e);
            }

            try
            {
                skeletonConfig.cameraCfg = CameraConfig.LoadFormXml(xml);
            }
            catch (System.Exception e)
            {
                throw new System.ArgumentException(string.Format("查看摄影机配置错误: {0}, xml:{1}", e.Message, xml), e);
            }

            /* 加载插槽绑点 */
            try
            {
                skeletonConfig.slotDefintion = SlotDefintion.LoadFromXml(xml);
                // A missing slot section becomes an empty definition, so after loading
                // slotDefintion is never null and ToXml always writes a slot element.
                if (skeletonConfig.slotDefintion == null)
                {
                    skeletonConfig.slotDefintion = new SlotDefintion() { Defintions = new SlotDefintionItem[0] };
                }
            }
            catch (System.Exception e)
            {
                throw new System.ArgumentException(string.Format("插槽绑点配置错误: {0}, xml:{1}", e.Message, xml), e);
            }

            /* 加载IK配置 */
            try
            {
                // If this yields null, ToXml leaves the IK section out.
                skeletonConfig.ikConfig = IKConfig.LoadFromXml(xml);
            }
            catch (System.Exception e)
            {
                throw new System.ArgumentException(string.Format("IK配置错误: {0}, xml:{1}", e.Message, xml), e);
            }

            return skeletonConfig;
        }

        /// <summary>
        /// 指定数据生成Xml字符串
        /// </summary>
        /// <returns>生成的Xml字符串</returns>
        public string ToXml()
        {
            // Children go in this order: camera config, body part config, shot camera info, then
            // slots and IK when present. cameraCfg and animalPartCfg are dereferenced without
            // checks, so both must be set.
            var skeletonCfgElement = new XElement("Skelton",
                CreateCameraCfgElement(),
                CreateAnimalPartCfgElement(),
                XElement.Parse(XmlUtils.ToXml(cameraInfo)));
            if (slotDefintion != null)
            {
                skeletonCfgElement.Add(CreateSlotDefintionElement());
            }
            if (ikConfig != null)
            {
                skeletonCfgElement.Add(XElement.Parse(ikConfig.ToXml()));
            }
            return skeletonCfgElement.ToString();
        }

        /// <summary>
        /// Returns the full XML, so logging or formatting a config as a string serializes every
        /// part.
        /// </summary>
        public override string ToString()
        {
            return ToXml();
        }

        /// <summary>
        /// 根据动物体型调节配置创建XmlElement
        /// </summary>
        /// <returns>XmlElement对象</returns>
        private XElement CreateAnimalPartCfgElement()
        {
            var rootElement = new XElement("RoleEditPartConfig");
            // Each bone part becomes an EditPartInfo element holding one Boneinfo per bone. The
            // minimum and maximum vectors are written as x, y and z attributes.
            foreach (var partInfo in animalPartCfg.BoneParts)
            {
                var infoElement = new XElement("EditPartInfo",
                    new XAttribute("PartName", partInfo.PartName),
                    new XAttribute("BelongPart", partInfo.BelongPart));
                foreach (var boneInfo in partInfo.BoneInfos)
                {
                    Vector3 maxValue = boneInfo.BoneMaxValue;
                    Vector3 minValue = boneInfo.BoneMinValue;
                    infoElement.Add(
                        new XElement("Boneinfo",
                            new XAttribute("BoneName", boneInfo.BoneName),
                            new XAttribute("BoneEditType", boneInfo.BoneEditType),
                            new XElement("BoneMinValue",
                                new XAttribute("x", minValue.x),
                                new XAttribute("y", minValue.y),
                                new XAttribute("z", minValue.z)),
                            new XElement("BoneMaxValue",
                                new XAttribute("x", maxValue.x),
                                new XAttribute("y", maxValue.y),
                                new XAttribute("z", maxValue.z))));
                }
                rootElement.Add(infoElement);
            }

            var dMapPart = animalPartCfg.DMapPart;
            // The DMap part is written as an extra EditPartInfo with a BoneTextureInfo child.
            // Missing names fall back to Dmap and FullBody because XAttribute does not accept a
            // null value.
            if (dMapPart != null)
            {

                var dMapInfo = new XElement("EditPartInfo",
                    new XAttribute("PartName", dMapPart.PartName ?? "Dmap"),
                    new XAttribute("BelongPart", dMapPart.BelongPart ?? "FullBody"));
                var dMapElement = new XElement("BoneTextureInfo");
                dMapElement.Add(new XAttribute("MinValue", dMapPart.MinValue));
                dMapElement.Add(new XAttribute("MaxValue", dMapPart.MaxValue));
                dMapInfo.Add(dMapElement);
                rootElement.Add(dMapInfo);
            }
            return rootElement;
        }


        /// <summary>
        /// 根据动物截图摄影机数据创建对应的XmlElement
        /// </summary>
        /// <returns>对应的XmlElement</returns>
        private XElement CreateShotCameraInfoElement()
        {
            return XDocument.Parse(XmlUtils.ToXml(new ShotCameraInfo {BoneName = "ABC"}))
                .Element(XName.Get("ShotCameraInfo"));
        }

        /// <summary>
        /// 根据查看摄影机对象获取XmlElement
        /// </summary>
        /// <returns>XmlElement对象</returns>
        private XElement CreateCameraCfgElement()
        {
            var rootElement = new XElement("CameraConfig");

            // Min is written before Max, and the two are told apart by their TransName values.
            rootElement.Add(CreateCameraTransInfo(cameraCfg.Min, "MinCameraDistance"));
            rootElement.Add(CreateCameraTransInfo(cameraCfg.Max, "MaxCameraDistance"));

            return rootElement;
        }

        /// <summary>
        /// Builds one CameraTransInfo element, with the name and field of view as attributes and
        /// the position and Euler angles as CameraPos and CameraRota children.
        /// </summary>
        private XElement CreateCameraTransInfo(CameraTransformInfo transInfo, string TransTypeName)
        {
            Vector3 pos = transInfo.CameraPosition;
            Vector3 rota = transInfo.CameraEulerAngles;

            var transElement = new XElement("CameraTransInfo",
                new XAttribute("TransName", TransTypeName),
                new XAttribute("CameraFOV", transInfo.Fov),
                new XElement("CameraPos",
                    new XAttribute("x", pos.x),
                    new XAttribute("y", pos.y),
                    new XAttribute("z", pos.z)),
                new XElement("CameraRota",
                    new XAttribute("x", rota.x),
                    new XAttribute("y", rota.y),
                    new XAttribute("z", rota.z)));
            return transElement;
        }

        private XElement CreateSlotDefintionElement()
        {
            var element = XElement.Parse(slotDefintion.ToXml());
            // Drops every attribute on the root of the slot definition's own XML before it is
            // nested under Skelton.
            element.RemoveAttributes();
            return element;
        }

        private XElement CreateSlotPointInfo(SlotPoint point, string eleName)
        {
            var pos = point.Position;
            var rota = point.Rotation;
            var transElement = new XElement(eleName,
                new XElement("Position",
                    new XAttribute("x", pos.x),
                    new XAttribute("y", pos.y),
                    new XAttribute("z", pos.z), 
                    new XElement("Rotation",
                        new XAttribute("x", rota.x),
                        new XAttribute("y", rota.y),
                        new XAttribute("z", rota.z))));
            return transElement;
        }
    }
}
