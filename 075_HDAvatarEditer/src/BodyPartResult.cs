/*
 * Carries one loaded body part: its resource id, part model, dmap byte blobs and morph entries;
 * GetLoaderInfo pairs the id with BodyPartLoaderWorker's full type name.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace HDAvatarEditer
{
    /// <summary>
    /// 加载结果
    /// </summary>
    public struct BodyPartResult : IResCache
    {
        public ResId Resid { get; set; }

        public GameObject PartModel;

        public List<DmapByteInfo> DmapInfos;
        public List<MorphBSInfo> MorphToModify;


        public ResToLoaderInfo GetLoaderInfo()
        {
            return new ResToLoaderInfo { resid = Resid, LoaderName = typeof(BodyPartLoaderWorker).FullName };
        }
    }
}
