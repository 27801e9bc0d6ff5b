/*
 * A skin-colour modifier value that round-trips through XML and names the one texture resource it
 * depends on. Serialize writes a ModifierData_SkinColor element with one child per field, and
 * Deserialize reads those children back from the node it is given. CollectResources turns
 * modTexGuid into a resource id for the loaders.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace HDAvatarEditer
{
    public struct ModifierDataSkinColor : IModifierData
    {
        public bool isDarken;

        public String modTexGuid;
        public float modDegree;
        public Color modCol;


        /// <summary>
        /// Only the colour is required; by default the modifier darkens, has no texture name and
        /// uses full degree 1.0.
        /// </summary>
        public ModifierDataSkinColor(Color InmodCol, bool InisDarken = true, String InmodTexGuid = "", float InmodDegree = 1.0f )
        {
            isDarken = InisDarken;
            modTexGuid = InmodTexGuid;
            modDegree = InmodDegree;
            modCol = InmodCol;
        }

        public MODIFIER_TYPE Type
        {
            get
            {
                return MODIFIER_TYPE.SkinColor;
            }
        }

        public String Name
        {
            get
            {
                return MODIFIER_TYPE.SkinColor.ToString();
            }
        }

        /// <summary>
        /// The element is created in parentnode's own document, so parentnode must belong to an
        /// XmlDocument. A second call appends a second element rather than replacing the first.
        /// </summary>
        public void Serialize(XmlNode parentnode)
        {
            var parentDoc = parentnode.OwnerDocument;
            //**材质相关
            var skincolordata = parentDoc.CreateElement("ModifierData_SkinColor");

            // The type child records the runtime type name, but Deserialize does not read it back.
            var typeItem = parentDoc.CreateElement("type");
            typeItem.SetAttribute("type", GetType().ToString());
            skincolordata.AppendChild(typeItem);

            var isDarkenItem = parentDoc.CreateElement("isDarken");
            isDarkenItem.SetAttribute("isDarken", isDarken.ToString());
            skincolordata.AppendChild(isDarkenItem);

            var modTexGuidItem = parentDoc.CreateElement("modTexGuid");
            modTexGuidItem.SetAttribute("guid", modTexGuid);
            skincolordata.AppendChild(modTexGuidItem);

            var modDegreeItem = parentDoc.CreateElement("modDegree");
            modDegreeItem.SetAttribute("value", modDegree.ToString());
            skincolordata.AppendChild(modDegreeItem);

            var modColorItem = parentDoc.CreateElement("modColor");
            // 当Unity中的数值在0~1之间   ：参照ShaderEnum 属性面板中的颜色显示
            // 显示的RGB值 范围为 0~255 ：参照AvatarEditor 角色编辑器中的颜色显示
            //所以要乘255
            var scaledCol = modCol * 255;
            // Unity's Color times a float scales all four channels, alpha included, so (1, 0.5, 0,
            // 1) becomes (255, 127.5, 0, 255) before it is turned into text.
            modColorItem.SetAttribute("color",VariableConvert.ChangeColorToStr(scaledCol) );
            skincolordata.AppendChild(modColorItem);

            parentnode.AppendChild(skincolordata);
        }

        /// <summary>
        /// Expects the element Serialize wrote, not its parent. If a child is missing, the cast
        /// yields null and the following GetAttribute call throws.
        /// </summary>
        public void Deserialize(XmlNode node)
        {
            var isDarkenItem = node.SelectSingleNode("isDarken") as XmlElement;
            // bool.Parse accepts the True/False text that bool.ToString wrote, ignoring case.
            this.isDarken = bool.Parse(isDarkenItem.GetAttribute("isDarken"));

            var modTexGuidItem = node.SelectSingleNode("modTexGuid") as XmlElement;
            this.modTexGuid = modTexGuidItem.GetAttribute("guid");

            var modDegreeItem = node.SelectSingleNode("modDegree") as XmlElement;
            this.modDegree = float.Parse(modDegreeItem.GetAttribute("value"));

            var modColorItem = node.SelectSingleNode("modColor") as XmlElement;
            this.modCol = VariableConvert.GetColorValue(modColorItem.GetAttribute("color"));
        }
        /// <summary>
        /// Always returns exactly one id: the role's registered id whose LocalResName equals
        /// modTexGuid, or a new assetbundle id built from that name if none matches. An empty
        /// modTexGuid still yields an entry.
        /// </summary>
        public List<ResId> CollectResources(string styleName, CharacterInfo info)
        {
            List<ResId> Relativeskinids = new List<ResId>();

            string colorname = modTexGuid;

            ResId? rescoloorid = info.QueryRoleId(lid => lid.LocalResName == colorname);
            if (rescoloorid.HasValue)
            {
                Relativeskinids.Add(rescoloorid.Value);
            }
            else
            {
                Relativeskinids.Add(new ResId("", colorname, "assetbundle"));
            }
            return Relativeskinids;


        }
        /// <summary>
        /// Not a single-valued modifier; GetValue returns 0 whatever the stored fields hold.
        /// </summary>
        public bool isSingleValue()
        {
            return false;
        }

        public float GetValue()
        {
            return 0;
        }
    }
}
