/*
 * Stores the serializable settings of a Dmap modifier: its id, a value, a fatty flag and whether
 * bones are updated. It writes them to XML or bytes through SerializeHelper. Its Name,
 * "DmapId_isfatty", uses the same form that DMapLoadResult parses. To collect resources, it takes
 * the physique type from the character's first RoleConfig modifier, then reads the role config for
 * the style and physique. It finds the DmapInfo whose id matches DmapId and returns a resource id
 * for that entry's bone-edit XML. GetDmapTexInfoByID then chooses the texture entry whose fatty
 * flag matches isfatty.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ResInfo;
using CharacterModuleCommon;
using HDAvatar;
using ResData;
using UnityEngine;
namespace HDAvatarEditer
{
    public struct ModifierDataDmap : IModifierData
    {
        public string DmapId;
        public float value;
        /// <summary>
        /// Stored as an int; GetDmapTexInfoByID treats any nonzero value as fatty, but Name embeds
        /// the raw number.
        /// </summary>
        public int isfatty;
        public bool IsUpdateBones;
        public ModifierDataDmap(string InDmapId = "", float Invalue = 0f, int InIsfattyDmap = 0, bool InIsUpdateBones = true)
        {
            DmapId = InDmapId;
            value = Invalue;
            isfatty = InIsfattyDmap;
            IsUpdateBones = InIsUpdateBones;
        }
        #region 公有接口
        public bool isSingleValue()
        {
            return true;
        }
       public float GetValue()
        {
            return value;
        }
       public MODIFIER_TYPE Type { get { return MODIFIER_TYPE.Dmap; } }
        /// <summary>
        /// Serializes the whole struct again on every read.
        /// </summary>
        public byte[] ByteCode { get { return SerializeHelper.Serialize(this); } }
       public string Name
        {
            get { return DmapId + "_" + isfatty; }
        }
       public void Serialize(XmlNode parentnode)
        {
            XmlDocument doc = parentnode.OwnerDocument;
            // A new child element is appended for each call, so serializing twice into the same
            // parent gives two elements.
            XmlNode node = doc.CreateElement("ModifierData_Dmap");
            parentnode.AppendChild(node);
            SerializeHelper.SerializeXML(this, node);
        }
       public void Deserialize(XmlNode node)
        {
            // Overwrites this struct's fields in place from the node.
            SerializeHelper.DeserializeXML(ref this, node);
        }
      public  List<ResId> CollectResources(string styleName,CharacterInfo info)
        {
            //设置的是身体部位而发，资源是角色配置，读取的时候需要
            List<ResId> result = new List<ResId>();
            // "Woman" is used when no RoleConfig modifier exists. The loop stops at the first
            // RoleConfig it finds.
            var physiqueType = "Woman";
            foreach (IModifierData item in info.Modifierdatalist)
            {
                if (item.Type == MODIFIER_TYPE.RoleConfig)
                {
                    physiqueType = ((ModifierDataRoleConfig)item).physiqueType.ToString();
                    break;
                }
            }
            foreach (var rolePartinfo in info.RoleParts)
            {
                if (string.IsNullOrEmpty(rolePartinfo.RolepartPath))
                    continue;
                // This lookup does not depend on the role part, so every part with a path gives
                // the same DmapInfo. The Exists check keeps at most one entry, and the result is
                // empty when no part has a path.
                var Dmapinfo = GetDmapInfoByID(styleName,physiqueType);
                if (!string.IsNullOrEmpty(Dmapinfo.DmapBoneEditName))
                {
                    if (result.Exists(rid => rid.LocalResName == Dmapinfo.DmapBoneEditName) == false)
                    {
                        // An id already known to the character is reused; otherwise a new XmlFile
                        // id with an empty first field is built from the name.
                        var ridResult = info.QueryRoleId(lid => lid.LocalResName == Dmapinfo.DmapBoneEditName);
                        if (ridResult.HasValue)
                        {
                            result.Add(ridResult.Value);
                        }
                        else
                        {
                            result.Add(new ResId("", Dmapinfo.DmapBoneEditName, RESTYPE.XmlFile.ToString()));
                        }
                    }
                }
            }
            return result;
        }
      /// <summary>
      /// Returns one id per guid, in the given order, without removing duplicates. Each is either
      /// the character's existing id or a new ByteFile id.
      /// </summary>
      public  List<ResId> CollectDmapBytesResources(CharacterInfo info, List<string> guids)
        {
            List<ResId> result = new List<ResId>();
            foreach(string item in guids)
            {
                var ridResult = info.QueryRoleId(lid => lid.LocalResName == item);
                if (ridResult.HasValue)
                {
                    result.Add(ridResult.Value);
                }
                else
                {
                    result.Add(new ResId(""  , item, RESTYPE.ByteFile.ToString()));
                }
            }
            return result;
        }
        public DmapInfo GetDmapInfoByID(string styleName, string ptype = "Woman")
        {
            //从配置文件中获取
            var configData = HDAvartarModule.HDModuleHandle.ResMgr.GetRoleConfig(styleName, ptype);
            // Throws when the style and physique type have no role config. This propagates out of
            // CollectResources.
            if (configData == null)
                throw new Exception("不存在" + ptype + "该人物类型，请检查的人物类型是否正确");

            //没有配置文件读取的时候，把全为空的模型加载进去
            if (configData.AllDmapConfig == null || configData.AllDmapConfig.Count == 0)
            {
                return new DmapInfo();
            }
            // The first config with a matching DmapID is returned. An empty DmapInfo is returned
            // when there is no match, which CollectResources skips because its bone-edit name is
            // empty.
            foreach (var item in configData.AllDmapConfig)
            {
                if (item.DmapID == DmapId)
                {
                    return item;
                }
            }
            return new DmapInfo();
        }
        public DMapTexInfo? GetDmapTexInfoByID(DmapInfo info)
        {
            if (info.DmapTexspath != null)
            {
                foreach (var Item in info.DmapTexspath)
                {
                    // Compares isfatty != 0 with the entry's fattyDmap flag and returns the first
                    // entry that matches. The result is null when the list is null or no entry
                    // matches.
                    if ((isfatty == 0 ? 0 : 1) == (Item.fattyDmap ? 1 : 0))
                    {
                        return Item;
                    }
                }
            }
            return null;
        }
        public bool CheckExist(CharacterBase C)
        {
            return false;
        }
        #endregion
    }
}
