/*
 * Loads one body part resource for a character and hands back its part model and dmap byte blobs.
 * LoadResinfo first asks ResourceFactory for a cached copy. Without one, it downloads the resource
 * through the module's resource manager. Both paths end in LoadAsset, which sorts the loaded
 * objects into OutputData and finishes through FinishFile. FinishFile also records the result in
 * the owner's PartModelReses cache. Download or load failures go to FinishedDel as an error string
 * instead.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;
using MultiLoader;


namespace HDAvatarEditer
{
    //身体部件类，包含pmx和dmap
    public class BodyPartLoaderWorker : ResLoaderWorkerBase<LoaderWorkerInfo, BodyPartResult>
    {
        public override LoadResType LoaderType
        {
            get
            {
                return LoadResType.BodyPart;
            }
        }

 

        public BodyPartLoaderWorker(LoaderWorkerInfo InInfo, CharacterBase InOwner, Action<string> Finished)
            : base(InInfo, InOwner, Finished)
        {

        }

        public BodyPartLoaderWorker()
        { 
        }

        /// <summary>
        /// 加载角色的身体部分(头 身体等)
        /// </summary>
        public override void LoadResinfo()
        {
         
            //如果找到缓存assetbundle
            ResId CacheassetId;
            // CheckAsset looks the resource up for the owner's style and LOD level and, on a hit,
            // returns the cached copy's id through CacheassetId.
            var isCached = ResourceFactory.CheckAsset(InputData.Resid, Owner.CharacterStyle, Owner.CharacterLodLevel, out CacheassetId);
            if (isCached)
            {
                // The cached id replaces the requested one, so the Resid later written to
                // OutputData names the cached copy.
                InputData.Resid = CacheassetId;
                LoadAsset(InputData.Resid);
            }
            else
            {
                if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
                {
                   
                    // Uses the same "download_" plus guid key as the EndRecord call in the
                    // callback, pairing the two timing records.
                    HDAvartarModule.HDModuleHandle.ModuleTime.StartRecord(Owner.CharacterSerializedata.RoleName, "download_"
                                        +InputData.Resid.GetLocalOrNetGuid(), DebugModuleTime.RECORD_TYPE.DOWNLOAD );
                    
                }
                HDAvartarModule.HDModuleHandle.ResMgr.LoadResByGuid(InputData.Resid, Owner.CharacterStyle, Owner.CharacterLodLevel, result =>
                {

                    // A non-empty error stops here with a message holding the printable id and the
                    // error text; LoadAsset is not reached.
                    if (!string.IsNullOrEmpty(result.error))
                    {
                        var err = string.Format("DownLoadBodypart id: {0} failed ,Error:  {1}", InputData.Resid.GetidInfoforPrint(), result.error);
                        FinishedDel(err);
                        return;
                    }
                    // The size stays null when no cache path comes back; otherwise it is read from
                    // the downloaded file and passed to both timing records.
                    long? filesize = null;
                    if (!string.IsNullOrEmpty(result.CachePath))
                    {
                     var fileInfo = new System.IO.FileInfo(result.CachePath);
                     filesize= fileInfo.Length;
                    }
                     
                    if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
                    {
                    HDAvartarModule.HDModuleHandle.ModuleTime.EndRecord(Owner.CharacterSerializedata.RoleName,"download_"+InputData.Resid.GetLocalOrNetGuid() , DebugModuleTime.RECORD_TYPE.DOWNLOAD,
                        filesize);
                    }
                    // The downloaded bundle is addressed by the network guid and resource name the
                    // manager reports, typed "assetbundle", not by the request id.
                    var loadguid = new ResId(result.Netguid, result.ResName, "assetbundle");
                    LoadAsset(loadguid, filesize );
                });
            }
          

        }
        /// <summary>
        /// 加载缓存
        /// </summary>
        /// <param name="loadid"> 加载文件名 </param>
        private  void LoadAsset(ResId loadid, long? filesize =null)
        {
            
            if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
            {
                 
            HDAvartarModule.HDModuleHandle.ModuleTime.StartRecord(Owner.CharacterSerializedata.RoleName,"load_"+ loadid.GetLocalOrNetGuid() , 
                        DebugModuleTime.RECORD_TYPE.LOAD );
            }
            // A null or empty object array is reported as a failure through FinishedDel, and
            // OutputData is left untouched.
            ResourceFactory.LoadAsset(loadid, (resid, style, lod, partobjs) =>
            {
                if (partobjs == null || partobjs.Length == 0)
                {
                    var err = string.Format("loadbodypart is failed, {0}", loadid.GetidInfoforPrint());
                    FinishedDel(err);
                }
                else
                {
                    GameObject partmodel = null; ;
                    List<DmapByteInfo> dmap = new List<DmapByteInfo>();

                    // Each GameObject overwrites partmodel, so with several the last one in the
                    // array is kept; other objects count only as TextAssets with bytes.
                    foreach (object obj in partobjs)
                    {
                        GameObject go = obj as GameObject;

                        if (go != null)
                        {
                            partmodel = go;

                        }
                        else
                        {
                            TextAsset taObj = obj as TextAsset;

                            if (taObj != null && taObj.bytes != null)
                            {
                                DmapByteInfo info = new DmapByteInfo();
                                // The dmap file name is the asset name plus ".bytes", so a
                                // TextAsset named "arm_dmap" becomes "arm_dmap.bytes".
                                string partName = taObj.name + ".bytes";
                                info.Bytes = taObj.bytes;
                                info.DmapFileName = partName;
                                dmap.Add(info);
                            }
                        }
                    }

                    OutputData.PartModel = partmodel;
                    OutputData.DmapInfos = dmap;
                    OutputData.Resid = loadid;
                     if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
                    {
                    HDAvartarModule.HDModuleHandle.ModuleTime.EndRecord(Owner.CharacterSerializedata.RoleName,"load_"+loadid.GetLocalOrNetGuid() , 
                        DebugModuleTime.RECORD_TYPE.LOAD ,filesize);
                    }
                    FinishFile();

                }
            }, HDAvartarModule.HDModuleHandle.IsLoadResChe, Owner.CharacterStyle, Owner.CharacterLodLevel);
        }

        /// <summary>
        /// Updates the owner's part model cache before base FinishFile runs, so the cache already
        /// holds this result at that point.
        /// </summary>
        protected override void FinishFile()
        {
            Owner.CacheData.PartModelReses.UpdateData(OutputData);
            base.FinishFile();
        }
    }
}
