/*
 * Loads the skeleton adjustment data tied to a shoe and gathers it into a ShoesSkeletonResult.
 * LoadRelativeSkeletonInfo wraps the load in an observable that emits one value and completes.
 * That value is null when the owner's BpartReletiveSkeletonInfos cache already has the shoe's
 * entry, and otherwise whatever the skeleton info loader reports. LoadInfo subscribes and builds
 * the result from the cached skeleton entries before passing it to Finish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MultiLoader.Data;
using CommonUtility;
using UniRx;


namespace HDAvatarEditer
{
    public class LoaderShoesSkeletonProxy : LoaderProxyBase<ModifierDataShoesSkeleton,ShoesSkeletonResult>, ILoaderProxy
    {
        //实现构造函数
        public LoaderShoesSkeletonProxy(CharacterBase InOwner, ModifierDataShoesSkeleton inputData, Action OnLoadFinish)
            : base(InOwner,inputData,OnLoadFinish)
        {

        }

        public LoaderShoesSkeletonProxy()
            : base()
        { }


        UniRx.IObservable<string>  LoadRelativeSkeletonInfo()
        {
           return Observable.CreateSafe<string>((ob) =>
           { 
                 string SkeleInfoPath=InputData.ShoeSkeletonGuid;
                 // Loading runs when the cache is missing, empty, or has no entry whose Resid
                 // matches the shoe skeleton guid.
                 if (Owner.CacheData.BpartReletiveSkeletonInfos == null || Owner.CacheData.BpartReletiveSkeletonInfos.Datas.Length ==0
                 || !Owner.CacheData.BpartReletiveSkeletonInfos.IsExist(p=> p.HasValue && p.Value.Resid.Equal(SkeleInfoPath)))
                 {
                     // The guid serves as the local name of a json resource with an empty network
                     // guid.
                     ResId sid =new ResId("", SkeleInfoPath, RESTYPE.json.ToString());
                     var winfo = new LoaderWorkerInfo(sid,"");
                     LoaderModifierSkeletonInfo skeLoader =new LoaderModifierSkeletonInfo(winfo,Owner,
                       err=>{
                         Debug.LogFormat(CommonUtility.CommonUtility.ToGreen(" 下载相关联的调节骨骼 : 资源名 {0} ") ,SkeleInfoPath);
                         // The loader's error string is forwarded as the single emitted value,
                         // then the sequence completes.
                         ob.OnNext(err); 
                         ob.OnCompleted();})
                     ;
                  skeLoader.LoadResinfo();
                 }else{ob.OnNext (null); 
                 ob.OnCompleted();}
               return ob as IDisposable ??  Disposable.Empty;});
        }
      
        public void LoadInfo()
        {
            var finalResult =new ShoesSkeletonResult();
            finalResult.ShoeSkeletonGuid = InputData.ShoeSkeletonGuid;
            LoadRelativeSkeletonInfo().Subscribe(
                err =>
                {
                    // On a load error the result still goes to Finish, carrying only the guid.
                    if (!string.IsNullOrEmpty(err))
                    {
                        Debug.Log("LoadRelativeSkeletonInfo ! err: " + err);
                        Finish(finalResult);
                        return;
                    }
                    finalResult.RelativeResIdList = new List<ResId>();
                    finalResult.SkeletonModifyInfos = new List<SkeletonModifyInfo>();
                    if (Owner.CacheData.BpartReletiveSkeletonInfos == null || Owner.CacheData.BpartReletiveSkeletonInfos.Datas.Length == 0)
                        return;
                    // Entries are deduplicated by local resource name in both lists, so a name
                    // cached twice is added once.
                    for(var i = 0; i < Owner.CacheData.BpartReletiveSkeletonInfos.Datas.Length ; ++i){
                    var sdata = Owner.CacheData.BpartReletiveSkeletonInfos.Datas[i];
                    if(!sdata.HasValue || !sdata.HasValue ) {continue;}
                    if(!finalResult.RelativeResIdList.Exists(b => b.Equal(sdata.Value.Resid.LocalResName)))
                    finalResult.RelativeResIdList.Add(sdata.Value.Resid);
                    if( !finalResult.SkeletonModifyInfos.Exists(b =>b.resName.Equal(sdata.Value.Resid.LocalResName)))
                    finalResult.SkeletonModifyInfos.Add(new SkeletonModifyInfo(sdata.Value.Resid,sdata.Value.SkeletonInfos));
                    }
                
                    Finish(finalResult);
                }
            );
        }

    }
}
