using System.Collections.Generic;
using System.Xml;

namespace HDAvatarEditer
{
    /// <summary>The role's body type (kept in the description; the displacement maps are read for it).</summary>
    public struct ModifierDataRoleConfig : IModifierData
    {
        public PHYSIQUE_TYPE physiqueType;

        public MODIFIER_TYPE Type { get { return MODIFIER_TYPE.RoleConfig; } }
        public string Name { get { return Type.ToString(); } }

        public void Serialize(XmlNode parentnode)
        {
            XmlNode node = parentnode.OwnerDocument.CreateElement("ModifierData_RoleConfig");
            parentnode.AppendChild(node);
            SerializeHelper.SerializeXML(this, node);
        }

        public void Deserialize(XmlNode node)
        {
            SerializeHelper.DeserializeXML(ref this, node);
        }

        public bool isSingleValue() { return false; }
        public float GetValue() { return float.Epsilon; }
    }

    /// <summary>
    /// The hair: a self-adapting subpart (Path names its model resource, PluginType its category) and the textures its
    /// hair shader takes.
    /// </summary>
    public struct ModifierDataHair : IModifierData
    {
        public string PluginType;
        public string Path;
        public List<string> TexNames;

        public MODIFIER_TYPE Type { get { return MODIFIER_TYPE.Hair; } }
        public string Name { get { return PluginType; } }

        public void Serialize(XmlNode parentnode)
        {
            XmlNode node = parentnode.OwnerDocument.CreateElement("ModifierData_Hair");
            parentnode.AppendChild(node);
            SerializeHelper.SerializeXML(this, node);
        }

        public void Deserialize(XmlNode node)
        {
            SerializeHelper.DeserializeXML(ref this, node);
        }

        /// <summary>The hair model: the role's resource of that name, else an asset bundle of that name.</summary>
        public List<ResId> CollectResources(string styleName, CharacterInfo info)
        {
            string path = Path;
            var id = info.QueryRoleId(r => r.LocalResName == path);
            return new List<ResId> { id.HasValue ? id.Value : new ResId("", Path, RESTYPE.assetbundle.ToString()) };
        }

        /// <summary>The hair's textures: the role's resources of those names, else asset bundles of those names.</summary>
        public List<ResId> GetHairTexGuids(string styleName, CharacterInfo info)
        {
            var result = new List<ResId>();
            if (TexNames == null)
                return result;
            foreach (var name in TexNames)
            {
                string n = name;
                var id = info.QueryRoleId(r => r.LocalResName == n);
                result.Add(id.HasValue ? id.Value : new ResId("", name, RESTYPE.assetbundle.ToString()));
            }
            return result;
        }

        public bool isSingleValue() { return false; }
        public float GetValue() { return float.Epsilon; }
    }
}
