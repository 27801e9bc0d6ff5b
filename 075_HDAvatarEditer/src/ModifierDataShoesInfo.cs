/*
 * Carries shoe data: a bone file name, a mesh-delta file name and a lift value that serves as this
 * modifier's single value. It serialises as a ModifierData_ShoesInfo XML element, contributes no
 * resources, and maps the lift onto a blend-shape step between 0 and 5.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HDAvatarEditer
{
    /// <summary>
    /// 鞋子专用数据
    /// </summary>
    public struct ModifierDataShoesInfo : IModifierData
    {
        /// <summary>
        /// 使用鞋子骨骼数据文件名字，第一组骨骼
        /// </summary>
        public string ShoesBoneFileName;
        /// <summary>
        /// 使用鞋子Mesh数据文件名字,第二组骨骼
        /// </summary>
        public string MeshDeltaName;

        /// <summary>
        /// 垫高数值
        /// </summary>
        public float LiftValue;

        public bool isSingleValue()
        {
            return true;
        }

        public float GetValue()
        {
            return LiftValue;
        }

        /// <summary>
        /// Modifier类型
        /// </summary>
        public MODIFIER_TYPE Type
        {
            get
            {
                return MODIFIER_TYPE.ShoesInfo;
            }
        }
        /// <summary>
        /// 默认用这个
        /// </summary>
        public string Name
        {
            get
            {
                // Name is the enum text of ShoesInfo, so every instance shares one name.
                return Type.ToString();
            }
        }

        public void Serialize(System.Xml.XmlNode parentnode)
        {
            var doc = parentnode.OwnerDocument;
            var nodeC = doc.CreateElement(string.Format("ModifierData_{0}", MODIFIER_TYPE.ShoesInfo.ToString()));
            parentnode.AppendChild(nodeC);

            SerializeHelper.SerializeXML(this, nodeC);
        }

        public void Deserialize(System.Xml.XmlNode node)
        {
            SerializeHelper.DeserializeXML(ref this, node);
        }

        public List<ResId> CollectResources(string styleName, CharacterInfo info)
        {
            // Returns null rather than an empty list, so callers must handle a null resource list.
            return null;
        }

        public bool CheckExist(CharacterBase C)
        {
            return false;
        }

        /// <summary>
        /// 鞋子变形，使用MeshDelta值
        /// </summary>
        public int GetMeshDeltaValue()
        {
            // Mathf.Lerp clamps LiftValue to 0..1, so the result lies in 0..5; e.g. LiftValue 0.3
            // gives 1.5, rounded up to 2, and any value at or below 0 gives 0.
            return Mathf.CeilToInt(Mathf.Lerp(0, 5, LiftValue));
        }

        public int GetBlendShapeCount()
        {
            // Matches the upper bound of GetMeshDeltaValue, which never exceeds 5.
            return 5;
        }
    }
}
