/*
 * Holds camera settings stored in XML. ShotCameraInfo describes a framing shot relative to a bone;
 * it can be computed from a model's bounds, serialized through IXmlSerializable, or read by
 * LoadFormXml. CameraConfig reads the camera transforms for the minimum and maximum camera
 * distance. Both LoadFormXml methods first cut their own element out of a larger XML string by
 * text search, then parse only that fragment.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;

namespace AnimalEditor.Common
{
    public class ShotCameraInfo : IXmlSerializable
    {
        public string BoneName = string.Empty;
        public float Fov;
        /// <summary>
        /// Near and Far are neither written nor read by the XML methods. They keep these defaults
        /// unless GetDefault lowers Near.
        /// </summary>
        public float Near = 0.3f;
        public float Far = 1000f;
        public Vector3 Position;
        public Vector3 Aim;

        /// <summary>
        /// Frames the whole model from its bounds, then stores the shot relative to the Bip_root
        /// child, or to the target itself when no such child exists.
        /// </summary>
        public static ShotCameraInfo GetDefault(Transform target)
        {
            var bip_root = target.Find("Bip_root") ?? target;
            // Maps points from the target's local space into the bone's local space, so the stored
            // Position and Aim are relative to the bone named in BoneName.
            var mat = bip_root.worldToLocalMatrix * target.localToWorldMatrix;

            var shotCameraInfo = GetShotCameraInfo(target.GetTransformBounds(), new Vector3(-1, 0.3f, 1.0f));

            shotCameraInfo.BoneName = bip_root.name;
            shotCameraInfo.Position = mat.MultiplyPoint(shotCameraInfo.Position);
            shotCameraInfo.Aim = mat.MultiplyPoint(shotCameraInfo.Aim);

            var size = target.GetTransformBounds().size.magnitude;
            // When the bounds diagonal is under 0.3, the near plane becomes half of it: a diagonal
            // of 0.2 gives 0.1 instead of the default 0.3.
            if (size < 0.3)
            {
                //近裁面是这个比例，为了单色动物不裁进去，先处理模型小于0.3
                Debug.Log("因动物太小，特殊处理照相机的nearClipPlane");
                shotCameraInfo.Near = size / 2;
            }

            return shotCameraInfo;
        }

        /// <summary>
        /// Places the camera along camPos scaled by the bounds diagonal, aimed at the center. A
        /// center of (0,0.5,0), a diagonal of 2 and camPos (-1,0.3,1) give position (-2,1.1,2).
        /// </summary>
        public static ShotCameraInfo GetShotCameraInfo(Bounds bounds, Vector3 camPos)
        {
            return new ShotCameraInfo
            {
                Fov = 45f,
                Position = bounds.center + camPos * bounds.size.magnitude,
                Aim = bounds.center
            };
        }

        public XmlSchema GetSchema()
        {
            // Returns null, as IXmlSerializable implementations are expected to.
            return null;
        }

        /// <summary>
        /// Reads BoneName and FOV from the current element, then the first Position and Aim
        /// elements that follow. The empty loop skips the rest of the element's content, and the
        /// final Read consumes its end tag, so the reader ends just past this element as
        /// XmlSerializer expects.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            var depth = reader.Depth;
            BoneName = reader.GetAttribute("BoneName");
            // float.Parse here and ToString in WriteXml both use the current culture's number
            // format.
            Fov = float.Parse(reader.GetAttribute("FOV"));
            reader.ReadToFollowing("Position");
            Position = new Vector3(float.Parse(reader.GetAttribute("X")), float.Parse(reader.GetAttribute("Y")),
                float.Parse(reader.GetAttribute("Z")));
            reader.ReadToFollowing("Aim");
            Aim = new Vector3(float.Parse(reader.GetAttribute("X")), float.Parse(reader.GetAttribute("Y")),
                float.Parse(reader.GetAttribute("Z")));
            while (reader.Read() && reader.Depth > depth)
            {
            }

            if (reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth)
            {
                reader.Read();
            }
        }

        /// <summary>
        /// Writes only attributes and child elements; XmlSerializer writes the enclosing element
        /// itself.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("BoneName", BoneName);
            writer.WriteAttributeString("FOV", Fov.ToString());
            writer.WriteStartElement("Position");
            writer.WriteAttributeString("X", Position.x.ToString());
            writer.WriteAttributeString("Y", Position.y.ToString());
            writer.WriteAttributeString("Z", Position.z.ToString());
            writer.WriteEndElement();
            writer.WriteStartElement("Aim");
            writer.WriteAttributeString("X", Aim.x.ToString());
            writer.WriteAttributeString("Y", Aim.y.ToString());
            writer.WriteAttributeString("Z", Aim.z.ToString());
            writer.WriteEndElement();
        }


        /// <summary>
        /// Extracts the first ShotCameraInfo element from a larger XML string and parses only that
        /// fragment. Returns null when either tag is missing. A missing Position or Aim child
        /// leaves a zero vector.
        /// </summary>
        public static ShotCameraInfo LoadFormXml(string xml)
        {
            var startTag = "<ShotCameraInfo";
            var endTag = "</ShotCameraInfo>";
            var startIdx = xml.IndexOf(startTag);
            var endIdx = xml.IndexOf(endTag);
            if (startIdx == -1 || endIdx == -1)
            {
                return null;
            }

            var info = new ShotCameraInfo();
            var shotXml = xml.Substring(startIdx, endIdx - startIdx + endTag.Length);
            var doc = new XmlDocument();
            doc.LoadXml(shotXml);
            var shotNode = doc["ShotCameraInfo"];
            if (shotNode == null)
            {
                return info;
            }

            info.BoneName = shotNode.GetAttribute("BoneName");
            info.Fov = float.Parse(shotNode.GetAttribute("FOV"));

            var posNode = shotNode["Position"];
            if (posNode != null)
            {
                info.Position = new Vector3(float.Parse(posNode.GetAttribute("X")),
                    float.Parse(posNode.GetAttribute("Y")), float.Parse(posNode.GetAttribute("Z")));
            }

            var aimNode = shotNode["Aim"];
            if (aimNode != null)
            {
                info.Aim = new Vector3(float.Parse(aimNode.GetAttribute("X")), float.Parse(aimNode.GetAttribute("Y")),
                    float.Parse(aimNode.GetAttribute("Z")));
            }

            return info;
        }
    }

    public class CameraTransformInfo
    {
        public float Fov;
        public Vector3 CameraPosition;
        public Vector3 CameraEulerAngles;
    }

    public class CameraConfig
    {
        /// <summary>
        /// Each stays a zeroed transform when the XML has no matching entry.
        /// </summary>
        public CameraTransformInfo Min = new CameraTransformInfo();
        public CameraTransformInfo Max = new CameraTransformInfo();

        /// <summary>
        /// Cuts the first CameraConfig element out of the text, searching for the end tag from its
        /// start, and reads every CameraTransInfo child. TransName decides whether an entry fills
        /// Min or Max. Other names are ignored, and a later duplicate replaces an earlier one. The
        /// axis attributes here are lowercase x, y and z, unlike ShotCameraInfo's.
        /// </summary>
        public static CameraConfig LoadFormXml(string xml)
        {
            var startTag = "<CameraConfig";
            var endTag = "</CameraConfig>";
            var start = xml.IndexOf(startTag);
            var end = xml.IndexOf(endTag, start) + endTag.Length;
            var transformXml = xml.Substring(start, end - start);
            var doc = new XmlDocument();
            doc.LoadXml(transformXml);
            var root = doc["CameraConfig"];
            var result = new CameraConfig();
            var nodes = root.SelectNodes("CameraTransInfo");
            foreach (XmlElement node in nodes)
            {
                var fov = float.Parse(node.GetAttribute("CameraFOV"));
                var posNode = node["CameraPos"];
                var pos = new Vector3(float.Parse(posNode.GetAttribute("x")), float.Parse(posNode.GetAttribute("y")),
                    float.Parse(posNode.GetAttribute("z")));
                var angleNode = node["CameraRota"];
                var angle = new Vector3(float.Parse(angleNode.GetAttribute("x")),
                    float.Parse(angleNode.GetAttribute("y")), float.Parse(angleNode.GetAttribute("z")));
                var info = new CameraTransformInfo
                {
                    Fov = fov,
                    CameraPosition = pos,
                    CameraEulerAngles = angle
                };

                switch (node.GetAttribute("TransName"))
                {
                    case "MinCameraDistance":
                        result.Min = info;
                        break;
                    case "MaxCameraDistance":
                        result.Max = info;
                        break;
                    default:
                        break;
                }
            }

            return result;
        }
    }
}
