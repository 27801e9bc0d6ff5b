/*
 * Loads a shoe bone XML resource for a character and stores the parsed LiftShoeBoneInfo in the
 * owner's cache. LoadResinfo asks ResMgr to fetch the file by ResId with no prior asset check. The
 * callback deserializes the file at the returned cache path into OutputData and calls FinishFile,
 * which pushes the result into ShoesLiftBoneDatas before signalling success.
 */
using System;
using UnityEngine;
using System.IO;

namespace HDAvatarEditer
{
    public struct ShoesBoneResult : IResCache
    {
        public ResId Resid
        {
            get; set;
        }
        public LiftShoeBoneInfo ShoesBoneInfos;
        public ResToLoaderInfo GetLoaderInfo()
        {
            return new ResToLoaderInfo { resid = Resid, LoaderName = typeof(ShoesBoneLoaderWorker).FullName };
        }
    }
    public class ShoesBoneLoaderWorker : ResLoaderWorkerBase<LoaderWorkerInfo, ShoesBoneResult>
    {
        public override LoadResType LoaderType { get { return LoadResType.ShoesBone; } }
        public ShoesBoneLoaderWorker(LoaderWorkerInfo InInfo, CharacterBase InOwner, Action<string> Finished)
            : base(InInfo, InOwner, Finished)
        {
           
        }
        public ShoesBoneLoaderWorker()
            : base()
        {

        }
        public override void LoadResinfo()
        {
            // StartRecord and EndRecord must use the same role name and key so the debug timer can
            // pair them; the download key uses the requested id.
            if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
            {
                HDAvartarModule.HDModuleHandle.ModuleTime.StartRecord(Owner.CharacterSerializedata.RoleName, "download_" + InputData.Resid.GetLocalOrNetGuid(), DebugModuleTime.RECORD_TYPE.DOWNLOAD);
            }
            HDAvartarModule.HDModuleHandle.ResMgr.LoadResByGuid(InputData.Resid, Owner.CharacterStyle, Owner.CharacterLodLevel,
           (result =>
           {
               // A non-empty error ends the load here with a message; FinishFile is not called, so
               // the cache is left untouched.
               if (!string.IsNullOrEmpty(result.error))
               {
                   var info = string.Format("DownLoadBodypart id: {0} failed ,Error:  {1}", InputData.Resid.GetidInfoforPrint(), result.error);
                   FinishedDel(info);
               }
               else
               {
                   // The size stays null when no cache path is returned; it is only passed to the
                   // timing records.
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
                   // The load phase uses a new ResId built from the downloaded net guid and name
                   // with the XmlFile type, so its timing key and the cached Resid can differ from
                   // the requested id.
                   var guid = new ResId(result.Netguid, result.ResName, RESTYPE.XmlFile.ToString());
                   if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
                   {
                       HDAvartarModule.HDModuleHandle.ModuleTime.StartRecord(Owner.CharacterSerializedata.RoleName, "load_" + guid.GetLocalOrNetGuid(), DebugModuleTime.RECORD_TYPE.LOAD);
                   }
                   OutputData.Resid = guid;
                   Serialize<LiftShoeBoneInfo>.DeserializeDataToxml(result.CachePath, out OutputData.ShoesBoneInfos);
                   if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
                   {
                       HDAvartarModule.HDModuleHandle.ModuleTime.EndRecord(Owner.CharacterSerializedata.RoleName, "load_" + guid.GetLocalOrNetGuid(), DebugModuleTime.RECORD_TYPE.LOAD, fileSize);
                   }
                   FinishFile();
               }
           }));
        }
        protected override void FinishFile()
        {
            Owner.CacheData.ShoesLiftBoneDatas.UpdateData(OutputData);
            base.FinishFile();
        }
    }
}
