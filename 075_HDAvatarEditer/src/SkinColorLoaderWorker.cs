/*
 * Loads skin color template textures for a character and stores them in
 * Owner.CacheData.SkinColorInfos. LoadResinfo downloads through ResMgr with no asset check or
 * debug timing, then loads the returned asset bundle and wraps each Texture2D it contains in a
 * SkinTemplateInfo tagged by body part. FinishFile then pushes the list into the cache and signals
 * success.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections.Generic;

namespace HDAvatarEditer
{
    public struct SkinColorResult : IResCache
    {
        public ResId Resid
        {
            get; set;
        }
        public List<SkinTemplateInfo> SkinTemplatelist;
        public ResToLoaderInfo GetLoaderInfo()
        {
            return new ResToLoaderInfo { resid = Resid, LoaderName = typeof(SkinColorLoaderWorker).FullName };
        }
    }
    public class SkinColorLoaderWorker : ResLoaderWorkerBase<LoaderWorkerInfo, SkinColorResult>
    {
        public override LoadResType LoaderType { get { return LoadResType.SkinColor; } }
        public SkinColorLoaderWorker(LoaderWorkerInfo InInfo, CharacterBase InOwner, Action<string> Finished)
            : base(InInfo, InOwner, Finished)
        {
           
        }
        public SkinColorLoaderWorker()
            : base()
        {

        }
        public override void LoadResinfo()
        {
            HDAvartarModule.HDModuleHandle.ResMgr.LoadResByGuid(InputData.Resid, Owner.CharacterStyle, Owner.CharacterLodLevel,
          (result =>
          {
              // A download error reports the id, style, LOD level and error text, and the bundle
              // is never loaded.
              if (!string.IsNullOrEmpty(result.error))
              {
                  var info = string.Format("加载 {0} 失败！====（ 风格：{1}，精度：{2} ）==== 错误： {3} ",
                      InputData.Resid.GetidInfoforPrint(), Owner.CharacterStyle, Owner.CharacterLodLevel,result.error);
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
                  var loadid = new ResId(result.Netguid, result.ResName, "assetbundle");
                  // The cache flag passed to LoadAsset is false here, while the other workers in
                  // this module pass IsLoadResChe.
                  ResourceFactory.LoadAsset(loadid, (guid, style, lod, objs) =>
                  {
                      List<SkinTemplateInfo> Templatelist = new List<SkinTemplateInfo>();
                      // A null object array is not treated as an error: the list stays empty and
                      // the load still finishes successfully.
                      if (objs != null)
                      {
                          foreach (var o in objs)
                          {
                              if (o == null)
                                  continue;
                              // Objects that are not Texture2D are skipped, so only textures
                              // become templates.
                              var skin = o as Texture2D;
                              if (null == skin)
                                  continue;
                              SkinTemplateInfo TemplateInfo = new SkinTemplateInfo();
                              Texture2D tex = skin;
                              if (tex != null)
                              {
                                  // Name matching checks head before body and only the two casings
                                  // shown: 'SkinHead_01' becomes Head, 'HeadBody' also becomes
                                  // Head, and 'Arm_01' leaves BodypartCate at its default.
                                  if (tex.name.Contains("Head") || tex.name.Contains("head"))
                                      TemplateInfo.BodypartCate = "Head";
                                  else if (tex.name.Contains("Body") || tex.name.Contains("body"))
                                      TemplateInfo.BodypartCate = "Body";
                              }
                              TemplateInfo.SkinTemplate = tex;
                              Templatelist.Add(TemplateInfo);
                          }
                      }
                      if (Templatelist != null)
                      {
                          OutputData.SkinTemplatelist = Templatelist;
                      }
                      // The cached Resid is the bundle id built from the download result, not the
                      // requested id.
                      OutputData.Resid = loadid;
                      FinishFile();
                  }, false, Owner.CharacterStyle, Owner.CharacterLodLevel);
              }
          }));

        }
        protected override void FinishFile()
        {
            Owner.CacheData.SkinColorInfos.UpdateData(OutputData);
            base.FinishFile();
        }
    }
}
