/*
 * Describes a body-part modifier by category, asset path and optional sub-part name. It writes and
 * reads itself as a ModifierData_BodyPart XML element through SerializeHelper. CollectResources
 * turns the asset path into exactly one resource id, preferring a matching id from the character
 * info.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HDAvatarEditer
{
    /// <summary>
    /// 身体部件
    /// </summary>
    public struct ModifierDataBodyPart : IModifierData
    {
        /// <summary>
        /// 种类
        /// </summary>
        public string BodypartCate;
        /// <summary>
        /// 资源本地路径
        /// </summary>
        public string BodyAssetPath;
        /// <summary>
        /// Rolelayer (并没有用到)
        /// </summary>
        public int RoleLayer;

        /// <summary>
        /// 部件名
        /// </summary>
        public string SubPartCate;

        /// <summary>
        /// Modifier类型
        /// </summary>
        public MODIFIER_TYPE Type
        {
            get
            {
                return MODIFIER_TYPE.BodyPart;
            }
        }

        /// <summary>
        /// Modifier名
        /// </summary>
        public string Name
        {
            get
            {
                // The category doubles as the modifier name, so two body-part modifiers with the
                // same category share a name.
                return BodypartCate;
            }
        }

        public void Serialize(System.Xml.XmlNode parentnode)
        {
            var doc = parentnode.OwnerDocument;
            var nodeC = doc.CreateElement("ModifierData_BodyPart");
            // The element is appended to parentnode first; SerializeHelper then fills it from this
            // struct's fields.
            parentnode.AppendChild(nodeC);

            SerializeHelper.SerializeXML(this, nodeC);
        }
        public void Deserialize(System.Xml.XmlNode node)
        {
            SerializeHelper.DeserializeXML(ref this, node);
        }

        public List<ResId> CollectResources(string styleName, CharacterInfo info)
        {
            List<ResId> retnreslist = new List<ResId>();

            string partid = BodyAssetPath;
            var foundright = info.QueryRoleId(
            (lid) =>
            {
                // Matches ids whose local resource name equals BodyAssetPath.
                return lid.LocalResName == partid;
            }
                );
            if (foundright.HasValue)
            {
                retnreslist.Add(foundright.Value);
            }
            else
            {
                // With no matching id, a fallback id is built with an empty net guid, the asset
                // path as local name and type assetbundle, so the list always holds one entry.
                retnreslist.Add(
                   new ResId("", partid, "assetbundle"));

            }

            return retnreslist;
        }

        public bool CheckExist(CharacterBase C)
        {
            // Always reports absent, whatever the character holds.
            return false;
        }
        
        #region 获取SetModifierValue接口的值
        /// <summary>
        /// 给SetModifierValue 是否使用 
        /// </summary>
        /// <returns></returns>
        public bool isSingleValue()
        {
            // Returns false, so a caller checking this flag should not use GetValue, which only
            // returns float.Epsilon.
            return false;
        }

        /// <summary>
        /// 获取调用SetModifierValue传入的值
        /// </summary>
        /// <returns></returns>
        public float GetValue()
        {
            return float.Epsilon;
        }
        #endregion



        public string GetPartName()
        {
            // A null or empty sub-part name falls back to the category; e.g. BodypartCate "Head"
            // with SubPartCate "" gives "Head", while SubPartCate "Hair" gives "Hair".
            if (string.IsNullOrEmpty(SubPartCate))
                return BodypartCate;
            else
                return SubPartCate;
        }
    }
}
