/*
 * Loads a character subpart model from an asset bundle and caches it in
 * Owner.CacheData.SubpartReses. LoadResinfo tries ResourceFactory.CheckAsset for the owner's style
 * and LOD level and, failing that, downloads through ResMgr and loads the bundle named by the
 * returned net guid. LoadAsset turns the bundle's objects into a SubpartResult via
 * LoadSubpartResult.DeserlaizeInfo, and FinishFile records the worker's runtime type name before
 * caching. Debug timing wraps both phases when IsDebugRoleTime is set.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using ResTransfer;
namespace HDAvatarEditer
{
    public struct SubpartResult : IResCache
    {
        public ResId Resid
        {
            get; set;
        }
        public GameObject SubpartModel;
        public List<SubpartBSInfo> bsinfos;
        public List<VirtualVertexInfo_Bone> VertexBoneInfos;
        /// <summary>
        /// Set by the worker's FinishFile from its runtime type, so subclasses such as the
        /// self-adapting worker record their own name.
        /// </summary>
        public string LoaderFullName
        {
            get; set;
        }
        public PLUGIN_CONFIG PluginConfig;
        public ResToLoaderInfo GetLoaderInfo()
        {
            // Unlike the other result types, the loader name comes from the stored LoaderFullName,
            // so one result type serves several workers.
            return new ResToLoaderInfo { resid = Resid, LoaderName = LoaderFullName };
        }

        public Transform DynamicRootBone;
    }
    public class SubpartLoaderWorker : ResLoaderWorkerBase<LoaderWorkerInfo, SubpartResult>
    {
        public override LoadResType LoaderType { get { return LoadResType.Subpart; } }
        public SubpartLoaderWorker(LoaderWorkerInfo InInfo, CharacterBase InOwner, Action<string> Finished)
            : base(InInfo, InOwner, Finished)
        {
           
        }
        public SubpartLoaderWorker()
            : base()
        {

        }
        public override void LoadResinfo()
        {
            ResId newresid;
            // When the check succeeds, the checked id replaces the input id and the load runs
            // without a file size.
            bool bCheSubpart = ResourceFactory.CheckAsset(InputData.Resid, Owner.CharacterStyle, Owner.CharacterLodLevel, out newresid);
            if (bCheSubpart)
            {
               InputData.Resid = newresid;    
               LoadAsset(InputData.Resid);
            }
            else
            {
                if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
                {
                    // Download timing is keyed by 'download_' plus the requested id's guid,
                    // matching the EndRecord in the callback.
                    HDAvartarModule.HDModuleHandle.ModuleTime.StartRecord(Owner.CharacterSerializedata.RoleName, "download_" + InputData.Resid.GetLocalOrNetGuid(), DebugModuleTime.RECORD_TYPE.DOWNLOAD);
                }
                HDAvartarModule.HDModuleHandle.ResMgr.LoadResByGuid(InputData.Resid, Owner.CharacterStyle, Owner.CharacterLodLevel,
               (result =>
               {
                   // Download errors stop here with a message naming the requested id; nothing is
                   // cached.
                   if (!string.IsNullOrEmpty(result.error))
                   {
                       var info = string.Format("DownLoadSubpart id: {0} failed ,Error:  {1}", InputData.Resid.GetidInfoforPrint(), result.error);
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
                       var loadid = new ResId(result.Netguid, result.ResName, "assetbundle");
                       LoadAsset(loadid, fileSize);
                   }
               }));
            }
        }

        void LoadAsset( ResId id, long? filesize = null)
        {
            if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
            {
                HDAvartarModule.HDModuleHandle.ModuleTime.StartRecord(Owner.CharacterSerializedata.RoleName, "load_" + id.GetLocalOrNetGuid(), DebugModuleTime.RECORD_TYPE.LOAD);
            }
            ResourceFactory.LoadAsset(id, (r, s, l, subpartobjs) =>
            {
                // A null or empty result is a load failure and skips FinishFile.
                if (subpartobjs == null||subpartobjs.Length==0)
                {
                    var info = string.Format("loadSubpart is failed, {0}", id.GetidInfoforPrint());
                    FinishedDel(info);
                    return;
                }
                // A value replaces OutputData entirely; with no value only a warning is logged,
                // and the load still completes using whatever OutputData held.
                var result = LoadSubpartResult.DeserlaizeInfo(subpartobjs);
                if (result.HasValue)
                {
                    OutputData = result.Value;
                }
                else
                {
                    string tmp = string.Format("{0},该资源不存在Gameobject提供解析", id.GetidInfoforPrint());
                    Debug.LogWarning(tmp);
                }

                if (result.HasValue&&result.HasValue)
                {
                    // Missing vertex bone weights only produce a warning that the resource may not
                    // be a self-adapting slot asset; loading still succeeds.
                    if (result.Value.VertexBoneInfos == null)
                    {
                        string tmp = string.Format("{0},该资源不存在骨骼权重Json表，请检查该资源是否为自适应插槽资源", id.GetidInfoforPrint());
                        Debug.LogWarning(tmp);
                    }
                }
                if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
                {
                    HDAvartarModule.HDModuleHandle.ModuleTime.EndRecord(Owner.CharacterSerializedata.RoleName, "load_" + id.GetLocalOrNetGuid(), DebugModuleTime.RECORD_TYPE.LOAD, filesize);
                }
                // Resid is set after deserialization, so the cached entry carries the id that was
                // actually loaded rather than any id inside the deserialized value.
                OutputData.Resid = id;
                FinishFile();
            }, HDAvartarModule.HDModuleHandle.IsLoadResChe, Owner.CharacterStyle, Owner.CharacterLodLevel);
        }
        protected override void FinishFile()
        {
            // The name must be set before UpdateData so the cached copy reports this worker
            // through GetLoaderInfo.
            OutputData.LoaderFullName = this.GetType().FullName;
            Owner.CacheData.SubpartReses.UpdateData(OutputData);
            base.FinishFile();
        }
    }
}
