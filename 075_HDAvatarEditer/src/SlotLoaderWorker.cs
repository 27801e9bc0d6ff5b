/*
 * Loads a slot resource for a character and stores it as a SubpartResult in
 * Owner.CacheData.SubpartReses, the same cache that subpart loading fills. LoadResinfo tries
 * ResourceFactory.CheckAsset first and otherwise downloads through ResMgr; both paths end in
 * LoadAsset, which hands the bundle's objects to LoadSubpartResult.DeserlaizeInfo. FinishFile
 * stamps the worker's runtime type name on the result before caching it and signalling success.
 * AnalyseAssets separately extracts a plugin GameObject and its XML configuration from an asset
 * array.
 */
using System;
using UnityEngine;
using System.IO;
using System.Xml;
namespace HDAvatarEditer
{
    public struct SlotResultInfo : IResCache
    {
        public ResId Resid
        {
            get; set;
        }
        public GameObject slotobj;
        public PLUGIN_CONFIG SlotConfig;
        public ResToLoaderInfo GetLoaderInfo()
        {
            return new ResToLoaderInfo { LoaderName = typeof(SlotLoaderWorker).FullName, resid = Resid };
        }
    }
    public class SlotLoaderWorker : ResLoaderWorkerBase<LoaderWorkerInfo, SubpartResult>
    {
        public override LoadResType LoaderType { get { return LoadResType.Slot; } }
        public SlotLoaderWorker(LoaderWorkerInfo InInfo, CharacterBase InOwner, Action<string> Finished)
            : base(InInfo, InOwner, Finished)
        {
           
        }
        public SlotLoaderWorker()
            : base()
        {

        }
        /// <summary>
        /// Fills plugin and config through ref parameters; if assets is null both are left as
        /// passed in, and plugin is left unchanged when no GameObject is found.
        /// </summary>
        protected void AnalyseAssets(object[] assets, ref GameObject plugin, ref PLUGIN_CONFIG config)
        {
            if (assets == null)
                return;
            XmlDocument xmldoc = null;
            for (int i = 0; i < assets.Length; i++)
            {
                // Types are matched by the text of their runtime type name, and the first object
                // that also casts to GameObject wins.
                var tostring = assets[i].GetType().ToString();
                if (tostring.Contains("GameObject"))
                {
                    var go = assets[i] as GameObject;
                    if (null != go)
                    {
                        plugin = go;
                        break;
                    }
                }
            }
            for (int i = 0; i < assets.Length; i++)
            {
                var tostring = assets[i].GetType().ToString();
                if (tostring.Contains("TextAsset"))
                {
                    var txt = assets[i] as TextAsset;
                    // The configuration text must be named after the chosen plugin plus '_Plugin';
                    // for example a plugin 'Hat01' pairs with a TextAsset 'Hat01_Plugin'.
                    if (txt.name == plugin.name + "_Plugin")
                    {
                        try
                        {
                            XmlDocument doc = new XmlDocument();
                            doc.LoadXml(txt.text);
                            xmldoc = doc;
                            break;
                        }
                        catch (Exception e)
                        {
                            Debug.Log(e.Message);
                        }
                    }
                }
            }
            // A new config is created and LoadXml is called even when no document was found, in
            // which case xmldoc is null.
            config = new PLUGIN_CONFIG();
            config.LoadXml(xmldoc);
        }

        public override void LoadResinfo()
        {
            ResId newresid;
            // When the check succeeds, the checked id replaces the input id and no file size is
            // recorded.
            bool bCheSlot = ResourceFactory.CheckAsset(InputData.Resid, Owner.CharacterStyle, Owner.CharacterLodLevel, out newresid);
            if (bCheSlot)
            {
                InputData.Resid = newresid;
                LoadAsset(InputData.Resid);
            }
            else
            {
                if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
                {
                    HDAvartarModule.HDModuleHandle.ModuleTime.StartRecord(Owner.CharacterSerializedata.RoleName, "download_" + InputData.Resid.GetLocalOrNetGuid(), DebugModuleTime.RECORD_TYPE.DOWNLOAD);
                }
                HDAvartarModule.HDModuleHandle.ResMgr.LoadResByGuid(InputData.Resid, Owner.CharacterStyle, Owner.CharacterLodLevel,
               (result =>
               {
                   if (!string.IsNullOrEmpty(result.error))
                   {
                       var info = string.Format("下载slot resid:  {0} 失败，失败原因： {1}", InputData.Resid.GetidInfoforPrint(), result.error);
                       FinishedDel(info);
                   }
                   else
                   {
                       long? fileSize = null;
                       if (!string.IsNullOrEmpty(result.CachePath))
                       {
                           FileInfo fileInfo = new FileInfo(result.CachePath);
                           fileSize = fileInfo.Length;
                       }
                       if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
                       {
                           HDAvartarModule.HDModuleHandle.ModuleTime.EndRecord(Owner.CharacterSerializedata.RoleName, "download_" + InputData.Resid.GetLocalOrNetGuid(), DebugModuleTime.RECORD_TYPE.DOWNLOAD, fileSize);
                       }
                       // The bundle id is rebuilt from the download's net guid and name with the
                       // assetbundle type.
                       var loadid = new ResId(result.Netguid, result.ResName, "assetbundle");
                       LoadAsset(loadid, fileSize);
                   }
               }));
            }
        }
        void LoadAsset(ResId Slotinstid, long? filesize = null)
        {
            if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
            {
                HDAvartarModule.HDModuleHandle.ModuleTime.StartRecord(Owner.CharacterSerializedata.RoleName, "load_" + Slotinstid.GetLocalOrNetGuid(), DebugModuleTime.RECORD_TYPE.LOAD);
            }
            ResourceFactory.LoadAsset(Slotinstid, (guid, style, lod, objs) =>
            {
                // An empty array ends the load with an error naming the id passed back by
                // ResourceFactory.
                if (objs == null || objs.Length == 0)
                {
                    var info = string.Format("加载 resid： {0} 失败！", guid.GetidInfoforPrint());
                    FinishedDel(info);
                    return;
                }
                // When deserialization yields a value it replaces OutputData wholesale; otherwise
                // a warning is logged and loading still completes with only Resid set on the
                // current result.
                var result = LoadSubpartResult.DeserlaizeInfo(objs);
                if (result.HasValue)
                {
                    OutputData = result.Value;
                }
                else
                {
                    string tmp = string.Format("{0},该资源不存在Gameobject提供解析", Slotinstid.GetidInfoforPrint());
                    Debug.LogWarning(tmp);
                }
                OutputData.Resid = Slotinstid;
                if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
                {
                    HDAvartarModule.HDModuleHandle.ModuleTime.EndRecord(Owner.CharacterSerializedata.RoleName, "load_" + Slotinstid.GetLocalOrNetGuid(), DebugModuleTime.RECORD_TYPE.LOAD, filesize);
                }
                FinishFile();
            }, HDAvartarModule.HDModuleHandle.IsLoadResChe, Owner.CharacterStyle, Owner.CharacterLodLevel);
        }
        protected override void FinishFile()
        {
            // Stamping the runtime type name makes SubpartResult.GetLoaderInfo report this worker,
            // since that result type has no fixed loader name.
            OutputData.LoaderFullName = this.GetType().FullName;
            Owner.CacheData.SubpartReses.UpdateData(OutputData);
            base.FinishFile();
        }
    }
}
