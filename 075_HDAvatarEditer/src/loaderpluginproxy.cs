/*
 * Loads a plugin, meaning a sub-part model with its config, for a character, and can also load the
 * textures that plugin needs. LoadInfo starts a promise that calls LoadPluginObj, which loads the
 * sub-part through a slot loader only when the owner's cache lacks it. The callback then reads the
 * model and config back out of the cache by asset path, settles the plugin type and calls Finish.
 * LoadPluginTex works separately on a spawned instance: it gathers texture ids from the instance's
 * materials, skips those already cached and loads the rest in parallel before invoking its
 * callback.
 */
using LitJson;
using MultiLoadHelper;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HDAvatarEditer
{
    public class LoaderPluginProxy : LoaderProxyBase<ModifierDataPlugin, LoadPluginResult>, ILoaderProxy
    {

        public LoaderPluginProxy(CharacterBase InOwner, ModifierDataPlugin inputData, Action OnLoadFinish) : base(InOwner, inputData, OnLoadFinish) { }

        public LoaderPluginProxy() : base() { }

        public void LoadInfo()
        {
            // RelativeResIdList starts empty so that the early Finish below still hands over a
            // usable list.
            LoadPluginResult finalresult = new LoadPluginResult();
            finalresult.RelativeResIdList = new List<ResId>();
            var hairPromise = new Promise<object>((hp, d) =>
            {
                LoadPluginObj(err =>
                {
                    // The cache is searched by the plugin's asset path with an ordinal,
                    // case-sensitive comparison, so the path must match the cached LocalResName
                    // exactly.
                    var PluginConfg = Owner.CacheData.SubpartReses.FindData(h => h.Value.Resid.LocalResName.Equals(InputData.Path, System.StringComparison.Ordinal));
                    if (!PluginConfg.HasValue || !PluginConfg.HasValue)
                    {
                        Finish(finalresult);
                        return;
                    }
                    // plguinconfig refers to the config object held in the cache entry, so setting
                    // its plugin type below also changes that cached config.
                    finalresult.PlguinInst = PluginConfg.Value.SubpartModel;
                    finalresult.plguinconfig = PluginConfg.Value.PluginConfig;
                    // An explicit PluginType wins. Without one, the category registered for the
                    // path under the character's style is used, and a missing or default-valued
                    // resource info leaves the config's own type in place.
                    if (string.IsNullOrEmpty(InputData.PluginType))
                    {
                        var resInfo = HDAvartarModule.HDModuleHandle.ResMgr.GetResInfoByResName(InputData.Path, Owner.CharacterStyle);
                        if (resInfo.HasValue && !resInfo.Equals(default(ResInfo)))
                        {
                            finalresult.plguinconfig.pluginInfo.Type = resInfo.Value.Category;
                        }
                    }
                    else
                    {
                        finalresult.plguinconfig.pluginInfo.Type = InputData.PluginType;
                    }
                    finalresult.RelativeResIdList.Add(PluginConfg.Value.Resid);
                    Finish(finalresult);
                    hp.Resolve(err);
                });
            });
            hairPromise.Start(null);
        }
        /// <summary>
        /// Finished receives the loader's error string, or null when the sub-part is already cached
        /// and nothing is loaded.
        /// </summary>
        public void LoadPluginObj(Action<string> Finished)
        {
            //-All Resources
            var needLoadIds = InputData.CollectResources(Owner.CharacterStyle, Owner.CharacterSerializedata);
            // CollectResources yields one id, either matched or built from Path, and Find picks it
            // back out by LocalResName.
            var id = needLoadIds.Find(i => i.LocalResName == InputData.Path);
            //判断Cache中是否存在，存在就跳过Load
            if (!(Owner.CacheData != null && Owner.CacheData.SubpartReses != null && Owner.CacheData.SubpartReses.IsExist(id)))
            {
                // Reached when the cache, its sub-part store or this id is absent.
                LoaderWorkerInfo Info = new LoaderWorkerInfo(id, "");
                var Loader = new SlotLoaderWorker(Info, Owner, err =>
                 {
                     Finished.Invoke(err);
                 });
                Loader.LoadResinfo();
            }
            else
            {
                Finished.Invoke(null);
            }
        }

        /// <summary>
        /// Only the first SkinnedMeshRenderer found under the instance is examined; if there is
        /// none, skinmesh is null and reading its materials throws.
        /// </summary>
        public void LoadPluginTex(GameObject pluginmIns, Action TexFinished)
        {
            List<ResId> texids = new List<ResId>();
            //1. find which texture needed to load
            SkinnedMeshRenderer skinmesh = pluginmIns.GetComponentInChildren<SkinnedMeshRenderer>();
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
                    texids.AddRange(InputData.GetPluginTexes(Owner.CharacterStyle, Owner.CharacterSerializedata));
                }
                else
                {
                    // Materials are matched by name: a Matname such as hair_a.mat reduces to
                    // hair_a and must equal mat.name.
                    int index = Owner.CharacterSerializedata.SlotsMatRelatives.FindIndex(m => m.HasValue && System.IO.Path.GetFileNameWithoutExtension(m.Value.Matname) == mat.name);
                    if (index == -1)
                        continue;
                    var mtr = Owner.CharacterSerializedata.SlotsMatRelatives[index];
            

                    // Only properties whose texture slot is still empty on the material are
                    // queued; a slot that already holds a texture is skipped.
                    foreach (var rt in mtr.Value.PropertiesToTex)
                    {
                        Texture tex = mat.GetTexture(rt.Key);
                        if (tex != null)
                            continue;
                        texids.Add(new ResId("", rt.Value, "assetbundle"));
                    }
                }
            }
            //2 load pic
            List<LoaderWorkerInfo> loadWorkInfoLst = new List<LoaderWorkerInfo>();
            // Ids already in the texture cache are dropped, and if the cache or its data is
            // missing every collected id is queued. Repeated ids, for example from several
            // materials using the plugin shader, are not merged here.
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
                // Each texture gets its own promise, which resolves when its TexLoaderWorker
                // reports back, so the loads run concurrently.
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
            // TexFinished runs once all texture promises have resolved, and no error from them is
            // passed along.
            Promise.all<object>(texLoadPro.ToArray(), (ap, ad) =>
            {
                TexFinished.Invoke();
            });
        }
    }
}
