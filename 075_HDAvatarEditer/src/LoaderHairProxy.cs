using LitJson;
using MultiLoadHelper;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace HDAvatarEditer
{
    /// <summary>
    /// Loads a hair model through the adaptive subpart worker and its textures through texture
    /// workers, skipping ids already in the owner's cache.
    /// </summary>
    public class LoaderHairProxy : LoaderProxyBase<ModifierDataHair, LoadSubpartResult>,ILoaderProxy
    {

        public LoaderHairProxy(CharacterBase InOwner,ModifierDataHair inputData, Action OnLoadFinish) :base( InOwner ,inputData,OnLoadFinish) { }
        public LoaderHairProxy() : base() { }

        /// <summary>
        /// Finished receives null when the model is already cached; otherwise the worker's callback
        /// decides what is passed.
        /// </summary>
        public void LoadHairObj(Action<string> Finished)
        {
            //-All Resources
            var needLoadIds = InputData.CollectResources(Owner.CharacterStyle, Owner.CharacterSerializedata);
            // Find returns a default ResId when no collected id matches Path; that default is
            // still used for the cache check and the load.
            var id = needLoadIds.Find(i => i.LocalResName == InputData.Path);
            //判断Cache中是否存在，存在就跳过Load
            if (!(Owner.CacheData != null && Owner.CacheData.SubpartReses != null && Owner.CacheData.SubpartReses.IsExist(id)))
            {
                LoaderWorkerInfo Info = new LoaderWorkerInfo(id, InputData.Name);
                var Loader = new SelfAdaptionSubpartLoaderWorker(Info, Owner, Finished);
                Loader.LoadResinfo();
            }
            else
            {
                // The cached case completes synchronously, so the callback runs before this method
                // returns.
                Finished.Invoke(null);
            }
        }

        public void LoadHairTex(GameObject hairIns, Action TexFinished)
        {
            List<ResId> texids = new List<ResId>();
            //1. find which texture needed to load
            SkinnedMeshRenderer skinmesh = hairIns.GetComponentInChildren<SkinnedMeshRenderer>();
            Material[] materials = skinmesh.sharedMaterials;
            foreach (Material mat in materials)
            {

                if (mat == null)
                    continue;
                Shader sharder = mat.shader;
                if (sharder == null)
                    continue;
                string name = sharder.name;
                // A null or empty list, or the plugin shader, takes this branch whatever the
                // material; otherwise the material's own slot entry is used below.
                if (Owner.CharacterSerializedata.SlotsMatRelatives == null
                    || Owner.CharacterSerializedata.SlotsMatRelatives.Count == 0
                    || name == CharacterBase.HairPluginShaderName)
                {
                    // Appends to ids gathered from earlier materials.
                    texids.AddRange(InputData.GetHairTexGuids(Owner.CharacterStyle, Owner.CharacterSerializedata));
                }
                else
                {
                    int index = Owner.CharacterSerializedata.SlotsMatRelatives.FindIndex(m => m.HasValue && System.IO.Path.GetFileNameWithoutExtension(m.Value.Matname) == mat.name);
                    if (index == -1)
                        continue;
                    var mtr = Owner.CharacterSerializedata.SlotsMatRelatives[index];
        

                    foreach (var rt in mtr.Value.PropertiesToTex)
                    {
                        Texture tex = mat.GetTexture(rt.Key);
                        // Only properties with no texture bound are queued, so textures already on
                        // the material are not loaded again.
                        if (tex != null)
                            continue;
                        texids.Add(new ResId("", rt.Value, "assetbundle"));
                    }
                }
            }
            //2 load pic
            List<LoaderWorkerInfo> loadWorkInfoLst = new List<LoaderWorkerInfo>();
            // Without a usable texture cache, every collected id is queued, including duplicates.
            if (Owner.CacheData != null && Owner.CacheData.TexReses != null && Owner.CacheData.TexReses.Datas != null)
            {
                foreach (ResId id in texids)
                {
                    if (!Owner.CacheData.TexReses.IsExist(id))
                    {
                        LoaderWorkerInfo Info = new LoaderWorkerInfo(id, "");
                        loadWorkInfoLst.Add(Info);
                    }
                }
            }
            else
            {
                foreach (ResId id in texids)
                {
                    LoaderWorkerInfo Info = new LoaderWorkerInfo(id, "");
                    loadWorkInfoLst.Add(Info);
                }
            }


            var texLoadPro = new List<IPromise>();
            foreach (var mTexinf in loadWorkInfoLst)
            {
                // Each texture load is wrapped in a promise resolved by the worker callback, so an
                // error string still counts as done.
                var pr = new Promise<object>((tp, d) =>
                {
                    var Loader = new TexLoaderWorker(mTexinf, Owner, err =>
                     {
                         tp.Resolve(err);
                     }
                    );
                    Loader.LoadResinfo();
                });
                pr.Start(null);
                texLoadPro.Add(pr);
            }
            // TexFinished runs once after all promises settle; with an empty list it depends on
            // how Promise.all treats zero inputs.
            Promise.all<object>(texLoadPro.ToArray(), (ap, ad) =>
            {
                TexFinished.Invoke();
            });
        }

        public void LoadInfo()
        {
            // Name is set before the owner check, but on a null owner Finish is never called and
            // the load does not complete.
            LoadSubpartResult finalResult = new LoadSubpartResult();
            finalResult.Name = this.InputData.Path;
            if (Owner == null)
            {
                Debug.LogFormat("CharacterBase is null ! ");
                return;
            }
            if(string.IsNullOrEmpty(InputData.PluginType))
            {
                var resInfo = HDAvartarModule.HDModuleHandle.ResMgr.GetResInfoByResName(InputData.Path, Owner.CharacterStyle);
                if (resInfo != null)
                {
                    finalResult.PartName = Owner.GetPartNameByCategory(resInfo.Value.Category);
                    var hairData = InputData;
                    // InputData is a struct, so it is copied, changed and assigned back to persist
                    // PluginType.
                    hairData.PluginType = resInfo.Value.Category;
                    InputData = hairData;
                    
                }
                else
                {
                    Debug.LogFormat("数据库中找不到{0}对应的ResInfo数据! ", InputData.Path);
                }
            }
            else
            {
                finalResult.PartName = Owner.GetPartNameByCategory(InputData.PluginType);
            }
         
            LoadHairObj(err =>
                {
                    // Only a null or empty error reads the result back from character data; any
                    // error finishes without a result.
                    if (string.IsNullOrEmpty(err))
                    {
                        finalResult.LoadFromCharacterData(Owner);
                        Finish(finalResult);
                    }
                    else
                        Finish();




                }
            );
        }
    }
}
