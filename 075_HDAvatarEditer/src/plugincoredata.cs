/*
 * Describes a plugin modifier by type, asset path and name, and works out which asset bundles it
 * needs. CollectResources resolves the plugin's own asset, and GetPluginTexes derives texture
 * names from the plugin shader's properties. Each name is looked up among the role's registered
 * ids and is otherwise built as a new assetbundle id. LoadPluginResult carries what the loader
 * produced and is kept in the character's plugin data, keyed by name.
 */
using CommonUtility;
using LitJson;
using MultiLoadHelper;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using UnityEngine;
/// <summary>
/// 解耦角色类管理的 Slot 类
/// </summary>
/// 
namespace HDAvatarEditer
{

 

    public struct ModifierDataPlugin : IModifierData
    {
        public string PluginType;
        public string Path;
        public string pluginName;
        public bool Unique;
        /// <summary>
        /// Because this is a struct, new ModifierDataPlugin() zero-initializes without running this
        /// constructor, so Unique ends up false rather than the true default given here.
        /// </summary>
        public ModifierDataPlugin(string InpluginType = "", string InassetPath = "", string pInluginName = "", bool InisUnique = true)
        {
            PluginType = InpluginType;
            Path = InassetPath;
            pluginName = pInluginName;
            Unique = InisUnique;
        }
        public MODIFIER_TYPE Type
        {
            get
            {
                return MODIFIER_TYPE.Plugin;
            }
        }

        public string Name
        {
            get
            {
                // For example, type Hair and name A give Hair_A; empty fields still leave the
                // underscore.
                return PluginType +"_"+ pluginName;
            }
        }
        public bool isSingleValue()
        {
            return false;
        }

        public float GetValue()
        {
            return 0;
        }

        /// <summary>
        /// The element is attached to parentnode before SerializeHelper fills it from this struct's
        /// fields.
        /// </summary>
        public void Serialize(XmlNode parentnode)
        {
            var parentDoc = parentnode.OwnerDocument;
            var plugindata = parentDoc.CreateElement("ModifierData_Plugin");
            parentnode.AppendChild(plugindata);

            SerializeHelper.SerializeXML<ModifierDataPlugin>(this, plugindata);
        }

        public void Deserialize(XmlNode node)
        {
            // The struct is passed by ref so the helper can overwrite its fields in place.
            SerializeHelper.DeserializeXML<ModifierDataPlugin>(ref this, node);
        }

        /// <summary>
        /// 收集资源总接口
        /// </summary>
        /// <param name="styleName"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public List<ResId> CollectResources(string styleName, CharacterInfo info)
        {
            List<ResId> Relativeskinids = new List<ResId>();

            string plguinobjname = Path;


            // Exactly one id is returned: the registered one whose LocalResName equals Path,
            // otherwise a new assetbundle id built from Path.
            ResId? pluginobjid = info.QueryRoleId(lid => lid.LocalResName == plguinobjname);
            if (pluginobjid.HasValue)
            {
                Relativeskinids.Add(pluginobjid.Value);
            }
            else
            {
                Relativeskinids.Add(new ResId("", plguinobjname, "assetbundle"));
            }
            return Relativeskinids;
        }

        public List<ResId> GetPluginTexes(string styleName, CharacterInfo info)
        {
            var TexNames = new List<String>();
            // Property names come from the resource manager for the plugin shader under the given
            // style.
            var PropertyNames = HDAvartarModule.HDModuleHandle.ResMgr.GetShaderProptery(styleName, CharacterBase.HairPluginShaderName);

            // Two numbered variants are made per property, ordered by index and then by property.
            // For a Path of hair_a.prefab and properties P and Q, the names are hair_a-0-P,
            // hair_a-0-Q, hair_a-1-P and hair_a-1-Q, each with .assetbundle appended.
            const int MainPicTinit = 2;
            for (int i = 0; i < MainPicTinit; i++)
            {
                foreach (String propery in PropertyNames)
                {
                    var name = System.IO.Path.GetFileNameWithoutExtension(Path);
                    String texPath = name + "-" + i + "-" + propery + ".assetbundle";
                    UnityEngine.Debug.LogFormat("插槽贴图 : {0} ".ToRed(), texPath);
                    TexNames.Add(texPath);
                }
            }

            //贴图Path 路径搜索
            var TexResIds = new List<ResId>();
            // Each name resolves as in CollectResources: the registered id first, otherwise a new
            // assetbundle id.
            foreach (var item in TexNames)
            {
                ResId? Texid = info.QueryRoleId(lid => lid.LocalResName == item);
                if (Texid.HasValue)
                {
                    TexResIds.Add(Texid.Value);
                }
                else
                {
                    TexResIds.Add(new ResId("", item, "assetbundle"));
                }
            }
            return TexResIds;
        }

        public void SaveToCharacterData(CharacterBase C)
        {

        }
    }

    /// <summary>
    ///  Load Plugin Resulf
    /// </summary>

    public struct LoadPluginResult : ILoadedData
    {
        public MODIFIER_TYPE Type { get; }
        string name;
        public string Name { get { return name; } set { name = value; } }

        public List<ResId> RelativeResIdList { get; set; }

        public GameObject PlguinInst;

        public PLUGIN_CONFIG plguinconfig;

        public Dictionary<String, Texture2D> plguinTexes;

        /// <summary>
        /// Entries are stored through UpdateData and found again by Name, so Name must be set for
        /// LoadFromCharacterData to retrieve this result.
        /// </summary>
        public void SaveToCharacterData(CharacterBase C)
        {
            C.Data.PluginDatas.UpdateData(this);
        }
        /// <summary>
        /// With no entry under this Name the struct is left unchanged; otherwise every field is
        /// replaced by the stored copy.
        /// </summary>
        public void LoadFromCharacterData(CharacterBase C)
        {
            LoadedCharacterData data = C.Data;
            var storedData = data.PluginDatas.GetData(this.Name);
            if (storedData != null)
            {
                this = storedData.Value;
            }
        }
    }
}
