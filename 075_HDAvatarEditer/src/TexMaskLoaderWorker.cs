/*
 * Loads a texture mask for a character in two stages: the resource manager first fetches the
 * resource by guid, then ResourceFactory loads its assets into a TexMaskLoadResult. Textures
 * become the mask texture along with the LOD they were loaded at, and text assets are parsed as
 * JSON area info. Any failure ends the worker through FinishedDel with a message; success goes
 * through FinishFile, which stores the result in the owner's TexMaskReses cache before the base
 * completion runs. Timing records wrap both stages when role-time debugging is on.
 */
using System;
using System.IO;
using LitJson;
using UnityEngine;
using ResMgrPackage;

namespace HDAvatarEditer
{
    /// <summary>
    /// Tex MaskLoad返回数据
    /// </summary>
    public struct TexMaskLoadResult : IResCache
    {
        /// <summary>
        /// 资源Id
        /// </summary>
        public ResId Resid { get; set; }
        /// <summary>
        /// Tetermine Mask贴图
        /// </summary>
        public Texture2D texinst;
        /// <summary>
        /// 贴图的Lod等级
        /// </summary>
        public int lodlevel;
        /// <summary>
        /// 区域信息
        /// </summary>
        public AreaMaskInfo MaskAreaInfo;
        /// <summary>The bundle the mask came from (its use is counted while the role holds the mask).</summary>
        public AssetBundle AssetBundleInstance;

        /// <summary>
        /// Pairs the result's id, which is the rebuilt id set in LoadResinfo rather than the input
        /// id, with this worker's full type name.
        /// </summary>
        public ResToLoaderInfo GetLoaderInfo()
        {
            return new ResToLoaderInfo()
            {
                resid = Resid,
                LoaderName = typeof(TexMaskLoaderWorker).FullName
            };
        }
    }

    /// <summary>
    /// Tex Mask - 读取一张贴图资源
    /// </summary>
    public class TexMaskLoaderWorker : ResLoaderWorkerBase<LoaderWorkerInfo, TexMaskLoadResult>
    {
        /// <summary>
        /// Loader类型
        /// </summary>
        public override LoadResType LoaderType
        {
            get
            {
                return LoadResType.TexMask;
            }
        }
        /// <summary>
        /// 加载资源信息
        /// </summary>
        public override void LoadResinfo()
        {
            // The download record's key uses the input id's guid while the load record below uses
            // the rebuilt id, so the two keys can differ.
            if(HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
            {
                HDAvartarModule.HDModuleHandle.ModuleTime.StartRecord(Owner.CharacterSerializedata.RoleName,
                    "download_Tex_Mask_" + InputData.Resid.GetLocalOrNetGuid(),
                    DebugModuleTime.RECORD_TYPE.DOWNLOAD);
            }
            HDAvartarModule.HDModuleHandle.ResMgr.LoadResByGuid(InputData.Resid,Owner.CharacterStyle,
                Owner.CharacterLodLevel,
                r => 
            {
                // A download error stops here, reporting the input id and the error text; the load
                // stage never runs.
                if (!string.IsNullOrEmpty(r.error))
                {
                    var errstr = string.Format("download tex: {0} is failed,error:{1}",
                        InputData.Resid.GetidInfoforPrint(), r.error);
                    FinishedDel(errstr);
                    return;
                }
                long? filesize = null;
                // File size is only known when the resource has a cache path; otherwise null is
                // passed to the timing record.
                if(!string.IsNullOrEmpty(r.CachePath))
                {
                    FileInfo fi = new FileInfo(r.CachePath);
                    filesize = fi.Length;
                }
                if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
                {
                    HDAvartarModule.HDModuleHandle.ModuleTime.EndRecord(Owner.CharacterSerializedata.RoleName,
                        "download_Tex_Mask_" + InputData.Resid.GetLocalOrNetGuid(),
                        DebugModuleTime.RECORD_TYPE.DOWNLOAD,filesize);
                }
                // The asset is loaded under an id built from the download's net guid and resource
                // name with type assetbundle; this id, not the input one, becomes the result's
                // Resid.
                var newtexid = new ResId(r.Netguid, r.ResName, "assetbundle");

                if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
                {
                    HDAvartarModule.HDModuleHandle.ModuleTime.StartRecord(Owner.CharacterSerializedata.RoleName,
                        "load_Tex_Mask_" + newtexid.GetLocalOrNetGuid(),
                        DebugModuleTime.RECORD_TYPE.LOAD);
                }
                ResourceFactory.LoadAsset(newtexid,
                (resid, styleName, lod,objs) =>
                {
                    // 错误信息
                    if (objs == null)
                    {
                        string error = string.Format("load texmask : {0} is faied,error: texinfo is null", 
                            InputData.Resid.GetidInfoforPrint());
                        FinishedDel(error);
                        return;
                    }
                    // A mask must yield at least two objects; with fewer, the load is reported as
                    // failed before any result is built.
                    if(objs.Length < 2)
                    {
                        string error = string.Format("load tex : {0} is faied,error: {1}", 
                            InputData.Resid.GetidInfoforPrint(), "texmask 资源数量不对！");
                        FinishedDel(error);
                        return;
                    }

                    // A fresh result is built for each load, so fields not set in the loop below
                    // keep their default values.
                    OutputData = new TexMaskLoadResult();
                    // 网络ResID
                    OutputData.Resid = newtexid;
                    // 处理每一张贴图
                    foreach (var objitem in objs)
                    {
                        // Texture
                        var texitem = objitem as Texture2D;
                        // Non-texture objects are tried as text assets; anything else is ignored.
                        // With several textures, the last one in objs becomes texinst.
                        if (texitem == null)
                        {
                            //处理txt
                            var text = objitem as TextAsset;
                            if(text != null && text.text != null)
                            {
                                // The text is parsed as JSON into AreaMaskInfo; with more than one
                                // text asset, the last one parsed wins.
                                AreaMaskInfo? areainfo = JsonMapper.ToObject<AreaMaskInfo>(text.text);
                                if(areainfo.HasValue&&areainfo.HasValue)
                                {
                                    OutputData.MaskAreaInfo = areainfo.Value;
                                }
                            }
                            continue;
                        }
                        // Texture
                        OutputData.texinst = texitem;
                        // Lod
                        OutputData.lodlevel = lod;
                    }
                    
                    if (HDAvartarModule.HDModuleHandle.IsDebugRoleTime)
                    {
                        HDAvartarModule.HDModuleHandle.ModuleTime.EndRecord(Owner.CharacterSerializedata.RoleName,
                            "load_Tex_Mask_" + newtexid.GetLocalOrNetGuid(),
                            DebugModuleTime.RECORD_TYPE.LOAD,filesize);
                    }
                    // Runs only after every object has been scanned; if no texture was found,
                    // texinst stays null but the result is still stored.
                    FinishFile();
                },HDAvartarModule.HDModuleHandle.IsLoadResChe, Owner.CharacterStyle, Owner.CharacterLodLevel);
            });
        }

        public TexMaskLoaderWorker(LoaderWorkerInfo InData, CharacterBase InOwner, System.Action<string> Finished)
            : base(InData, InOwner, Finished)
        {
        }
        public TexMaskLoaderWorker()
        {

        }

        protected override void FinishFile()
        {
            // The result goes into the owner's cache first, so it is already there when the base
            // completion step runs.
            Owner.CacheData.TexMaskReses.UpdateData(OutputData);
            base.FinishFile();
        }
    }
}
