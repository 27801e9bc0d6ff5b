/*
 * Loads a subpart resource for a character and fills a LoadSubpartResult from it. LoadInfo first
 * settles the part name from the plugin type, looking the category up in the resource database
 * when no type is given. It then calls LoadSubpartInfo, which starts a
 * SelfAdaptionSubpartLoaderWorker only if the owner's SubpartReses cache lacks the path. On
 * success, the result is filled from that cache and passed to Finish.
 */
using System;
using System.IO;
using UnityEngine;
using MultiLoader.Data;
using LitJson;
using CommonUtility;



namespace HDAvatarEditer
{
    public class LoaderSubpartProxy : LoaderProxyBase<ModifierDataSubpart,LoadSubpartResult>,ILoaderProxy
    {
        //实现构造函数
        public LoaderSubpartProxy(CharacterBase InOwner, ModifierDataSubpart inputData, Action OnLoadFinish)
            : base(InOwner,inputData,OnLoadFinish)
        {

        }

        public LoaderSubpartProxy()
            : base()
        { }

        public void LoadSubpartInfo(Action<string> Finished)
        {

            // A cache hit skips loading and reports success at once with a null error.
            if (Owner.CacheData.SubpartReses == null || Owner.CacheData.SubpartReses.Datas.Length == 0
                || !Owner.CacheData.SubpartReses.IsExist(p => p.HasValue && p.Value.Resid.Equal(InputData.Path)))
            {
                // The resource id is picked from the collected resources by matching the path as
                // local resource name.
                var Assetvalue = InputData.CollectResources(Owner.CharacterStyle, Owner.CharacterSerializedata).Find(i => i.LocalResName == InputData.Path);
                
                var sid = new LoaderWorkerInfo(Assetvalue, InputData.Name);
                var SelfAdaptionSubpartloader= new SelfAdaptionSubpartLoaderWorker( sid, Owner, Finished);
                SelfAdaptionSubpartloader.LoadResinfo();
            }
            else{
                Finished.Invoke(null);
            }
           
        }
        public void LoadInfo()
        {
            var finalResult = new LoadSubpartResult();
            finalResult.Name = InputData.Path;
            if (Owner == null ){ 
                Debug.LogFormat("CharacterBase is null ! ");
                return;
            }
            if (string.IsNullOrEmpty(InputData.PluginType))
            {
                var resinfos = HDAvartarModule.HDModuleHandle.ResMgr.GetResInfoByResName(InputData.Path, Owner.CharacterStyle);
                if (resinfos != null)
                {
                    finalResult.PartName = Owner.GetPartNameByCategory(resinfos.Value.Category);
                    var changedata = InputData;
                    // InputData is a struct, so the category is written back by copying, changing
                    // and reassigning it.
                    changedata.PluginType = resinfos.Value.Category;
                    InputData = changedata;
                }else{
                Debug.LogFormat("数据库中找不到{0}对应的ResInfo数据! ",InputData.Path);
                }
            }
            else
            {
                finalResult.PartName = Owner.GetPartNameByCategory(InputData.PluginType);
            }

            LoadSubpartInfo(err =>
              {
                  if (!string.IsNullOrEmpty(err))
                  {
                      // On error Finish runs with no result.
                      Finish();
                      return;
                  }
                  finalResult.LoadFromCharacterData(Owner);
                  Finish(finalResult);
              }
                           );

        }

    }
}
