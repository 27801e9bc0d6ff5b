/*
 * Loads a texture for a character and stores it, with the LOD level current at load time, in
 * Owner.CacheData.TexReses. LoadResinfo uses ResourceFactory.CheckTexture first and otherwise
 * downloads through ResMgr, then LoadAsset calls ResourceFactory.LoadTexture on the resulting id.
 * The result callback reports missing or erroring texture info through FinishedDel and otherwise
 * builds a fresh TexLoadResult and calls FinishFile. Debug timing keys carry a 'Tex_' infix.
 */
using System;
using UnityEngine;
using System.IO;
namespace HDAvatarEditer
{
    public struct TexLoadResult : IResCache
    {
        public ResId Resid
        {
            get; set;
        }
        public Texture2D texinst;
        /// <summary>
        /// Holds the owner's CharacterLodLevel at the moment the texture finished loading.
        /// </summary>
        public int lodlevel;
        public ResToLoaderInfo GetLoaderInfo()
        {
            return new ResToLoaderInfo { resid = Resid, LoaderName = typeof(TexLoaderWorker).FullName };
        }
    }
    public class TexLoaderWorker : ResLoaderWorkerBase<LoaderWorkerInfo, TexLoadResult>
    {
        public override LoadResType LoaderType { get { return LoadResType.Tex; } }
        public override void LoadResinfo()
        {
            ResId newresid;
            // When the check succeeds, the checked id is swapped in and the load runs with no file
            // size.
            bool bCheSubpart = ResourceFactory.CheckTexture(this.InputData.Resid, Owner.CharacterStyle, Owner.CharacterLodLevel, out newresid);
            if (bCheSubpart)
            {
                InputData.Resid = newresid;
                LoadAsset( InputData.Resid);
            }
            else
            {
                if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
                {
                    HDAvartarModule.HDModuleHandle.ModuleTime.StartRecord(Owner.CharacterSerializedata.RoleName, "download_Tex_" + InputData.Resid.GetLocalOrNetGuid(), DebugModuleTime.RECORD_TYPE.DOWNLOAD);
                }
                HDAvartarModule.HDModuleHandle.ResMgr.LoadResByGuid(InputData.Resid, Owner.CharacterStyle, Owner.CharacterLodLevel,
               (result =>
               {
                   // Here the download timing is closed before the error check, so a failed
                   // download still ends its record.
                   long? fileSize = null;
                   if (!string.IsNullOrEmpty(result.CachePath))
                   {
                       FileInfo fileInfo = new FileInfo(result.CachePath);
                       fileSize = fileInfo.Length;
                   }
                   if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
                   {
                       HDAvartarModule.HDModuleHandle.ModuleTime.EndRecord(Owner.CharacterSerializedata.RoleName, "download_Tex_" + InputData.Resid.GetLocalOrNetGuid(), DebugModuleTime.RECORD_TYPE.DOWNLOAD, fileSize);
                   }
                   if (!string.IsNullOrEmpty(result.error))
                   {
                       var error = string.Format("download tex: {0} is failed,error:{1}", InputData.Resid.GetidInfoforPrint(), result.error);
                       FinishedDel(error);
                   }
                   else
                   {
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
                HDAvartarModule.HDModuleHandle.ModuleTime.StartRecord(Owner.CharacterSerializedata.RoleName, "load_Tex_" + id.GetLocalOrNetGuid(), DebugModuleTime.RECORD_TYPE.LOAD);
            }
            ResourceFactory.LoadTexture(id, (resid, style, lod, texinfo) =>
            {
                // The load record is closed first, so it ends for success and failure alike.
                if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
                {
                    HDAvartarModule.HDModuleHandle.ModuleTime.EndRecord(Owner.CharacterSerializedata.RoleName, "load_Tex_" + id.GetLocalOrNetGuid(), DebugModuleTime.RECORD_TYPE.LOAD, filesize);
                }
                // A null texture info is reported as an error and nothing is cached.
                if (!texinfo.HasValue || !texinfo.HasValue)
                {
                    FinishedDel(string.Format("load tex : {0} is faied,error: texinfo is null", InputData.Resid.GetidInfoforPrint()));
                    return;
                }
                // An error flagged by the loader is passed on with its errorMsg; no result is
                // cached.
                if (texinfo.Value.bError)
                {
                    FinishedDel(string.Format("load tex : {0} is faied,error: {1}", InputData.Resid.GetidInfoforPrint(), texinfo.Value.errorMsg));
                }
                else
                {
                    // A new result is built rather than modified, so no earlier field values carry
                    // over.
                    OutputData = new TexLoadResult();
                    // The LOD level is read from the owner when the callback runs, so a level
                    // change during loading is what gets stored.
                    OutputData.lodlevel = Owner.CharacterLodLevel;
                    OutputData.texinst = texinfo.Value.loadObject;
                    // Resid is the id actually loaded, which after a download is the bundle id
                    // rebuilt from the net guid.
                    OutputData.Resid = id;
                    FinishFile();
                }
            }, HDAvartarModule.HDModuleHandle.IsLoadResChe, Owner.CharacterStyle, Owner.CharacterLodLevel);

        }

        public TexLoaderWorker(LoaderWorkerInfo InData ,CharacterBase InOwner, Action<string> Finished)
            : base(InData, InOwner, Finished)
        {
           
        }
        public TexLoaderWorker()
            : base()
        {

        }
        protected override void FinishFile()
        {
            // The result enters the texture cache before the success callback fires.
            Owner.CacheData.TexReses.UpdateData(OutputData);
            base.FinishFile();
        }
    }
}
