/*
 * Holds a shoe mesh delta modifier made of a delta name, a weight and a blend shape index. It is
 * saved and read as XML under a ModifierData_ShoesMeshDelta element through SerializeHelper. It
 * reports no resources, CheckExist returns false, and GetValue returns 100.
 */
using System.Collections.Generic;
using System.Xml;

namespace HDAvatarEditer
{
    public struct ModifierDataShoesMeshDelta : IModifierData
    {
        public string MeshDeltaName;
        public float weight;
        public float BSIndex;

        public bool isSingleValue()
        {
            return false;
        }

        public float GetValue()
        {
            return 100f;
        }

        public MODIFIER_TYPE Type { get { return MODIFIER_TYPE.ShoesMeshDelta; } }

        /// <summary>
        /// The name is the delta name plus "_1", so "Heel" gives "Heel_1".
        /// </summary>
        public string Name { get { return  string.Format("{0}_1",MeshDeltaName);} }

        public void Serialize(XmlNode parentnode)
        {
            XmlDocument doc = parentnode.OwnerDocument;
            XmlNode node = doc.CreateElement("ModifierData_ShoesMeshDelta");
            parentnode.AppendChild(node);
            SerializeHelper.SerializeXML<ModifierDataShoesMeshDelta>(this, node);
        }

        public void Deserialize(XmlNode node)
        {
            SerializeHelper.DeserializeXML<ModifierDataShoesMeshDelta>(ref this, node);
        }

        public List<ResId> CollectResources(string styleName, CharacterInfo info)
        {
            return null;
        }

        public bool CheckExist(CharacterBase C)
        {
            return false;
        }
    }
}
