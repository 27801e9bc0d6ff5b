/*
 * Loads a character's skeleton prefab from an asset bundle and stores it as
 * Owner.CacheData.SkeletonRes. LoadResinfo first asks ResourceFactory.CheckAsset about the asset
 * for the owner's style and LOD level; on success it loads it directly, otherwise it downloads
 * through ResMgr and then loads the bundle named by the returned net guid. Both paths meet in
 * LoadAsset, which picks the first GameObject from the bundle and calls FinishFile, while failures
 * report a formatted message through FinishedDel instead.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
namespace HDAvatarEditer
{
    public struct SkeletonResult : IResCache,IResCacheInfo
    {
        public ResId Resid
        {
            get; set;
        }
        public GameObject SkeletonInst;
        public ResToLoaderInfo GetLoaderInfo()
        {
            return new ResToLoaderInfo { resid = Resid, LoaderName = typeof(SkeletonLoaderWorker).FullName };
        }

        /// <summary>
        /// Returns a one-element list holding this result's loader info, so the skeleton forms a
        /// cache group by itself.
        /// </summary>
        public List<ResToLoaderInfo> GetCacheGroupResInfo()
        {
            List<ResToLoaderInfo> Infos = new List<ResToLoaderInfo>();
            Infos.Add(GetLoaderInfo());
            return Infos;
        }
    }
    public class SkeletonLoaderWorker : ResLoaderWorkerBase<LoaderWorkerInfo, SkeletonResult>
    {
        public override LoadResType LoaderType { get { return LoadResType.Skeleton; } }
        public SkeletonLoaderWorker(LoaderWorkerInfo InData, CharacterBase InOwner, Action<string> Finished)
            : base(InData, InOwner, Finished)
        {
           
        }
        public SkeletonLoaderWorker()
            : base()
        {

        }
        public override void LoadResinfo()
        {

            ResId newresid;
            // When the check succeeds, newresid replaces the input id and the load runs without a
            // file size, because nothing was downloaded.
            bool bCheSkeleton= ResourceFactory.CheckAsset(InputData.Resid, Owner.CharacterStyle, Owner.CharacterLodLevel,out newresid);
            if (bCheSkeleton)
            {
                InputData.Resid = newresid;
                LoadAsset(InputData.Resid);
            }
            else
            {
                if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
                {
                    HDAvartarModule.HDModuleHandle.ModuleTime.StartRecord(Owner.CharacterSerializedata.RoleName, "download_skeleton", DebugModuleTime.RECORD_TYPE.DOWNLOAD);
                }
                HDAvartarModule.HDModuleHandle.ResMgr.LoadResByGuid(InputData.Resid, Owner.CharacterStyle, Owner.CharacterLodLevel,
              (result =>
              {
                  if (!string.IsNullOrEmpty(result.error))
                  {
                      // The download failure message carries the requested id, style and LOD level
                      // for diagnosis.
                      var info = string.Format("下载{0}失败！====（风格：{1}，精度：{2}）====", InputData.Resid.GetidInfoforPrint(), Owner.CharacterStyle, Owner.CharacterLodLevel);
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
                          HDAvartarModule.HDModuleHandle.ModuleTime.EndRecord(Owner.CharacterSerializedata.RoleName, "download_skeleton", DebugModuleTime.RECORD_TYPE.DOWNLOAD, fileSize);
                      }
                      // The downloaded bundle is addressed by its net guid and resource name with
                      // the assetbundle type, not by the requested id.
                      var loadid = new ResId(result.Netguid, result.ResName, "assetbundle");
                      LoadAsset(loadid, fileSize);
                  }
              }));
            }
        }

        void LoadAsset(ResId resid,long? filesize=null)
        {
             
            if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
            {
                HDAvartarModule.HDModuleHandle.ModuleTime.StartRecord(Owner.CharacterSerializedata.RoleName, "load_skeleton", DebugModuleTime.RECORD_TYPE.LOAD);
            }
            ResourceFactory.LoadAsset(resid, (id, s, l, objs) =>
            {
                // A null or empty object array counts as a load failure and skips FinishFile.
                if (objs == null || objs.Length == 0)
                {
                    var info = string.Format("加载{0}失败！====（风格：{1}，精度：{2}）====", InputData.Resid.GetidInfoforPrint(), Owner.CharacterStyle, Owner.CharacterLodLevel);
                    FinishedDel(info);
                    return;
                }
                GameObject go = null;
                // Takes the first non-null GameObject; for example objects [TextAsset, null,
                // GameObject A, GameObject B] yield A, and B is never examined.
                foreach (var o in objs)
                {
                    if (o == null)
                        continue;
                    go = o as GameObject;
                    if (null != go)
                    {
                        break;
                    }
                }
                if (null == go)
                {
                    var info = string.Format("解析 {0}失败！，当前的ab包解析出来并不是 GameObject 类型，请检查AB包资源====（风格：{1}，精度：{2}）====", InputData.Resid.GetidInfoforPrint(), Owner.CharacterStyle, Owner.CharacterLodLevel);
                    FinishedDel(info);
                    return;
                }
                // FinishFile runs before the load timing is closed, so the recorded load time
                // includes the cache update and the finish callback.
                OutputData.SkeletonInst = go;
                OutputData.Resid = resid;
                FinishFile();
                if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
                {
                    HDAvartarModule.HDModuleHandle.ModuleTime.EndRecord(Owner.CharacterSerializedata.RoleName, "load_skeleton", DebugModuleTime.RECORD_TYPE.LOAD, filesize);
                }
            }, HDAvartarModule.HDModuleHandle.IsLoadResChe, Owner.CharacterStyle, Owner.CharacterLodLevel);
        }
        protected override void FinishFile()
        {
            // Unlike the other workers here, the skeleton is assigned directly rather than passed
            // to an UpdateData call, so a new load replaces the stored value.
            Owner.CacheData.SkeletonRes=OutputData;
            base.FinishFile();
        }

    }
}
