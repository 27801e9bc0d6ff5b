/*
 * Exposes the update-log lookup: its single method sends version and file type as query values
 * through the inherited SendRequest, and Awake stores the instance statically before base setup.
 */
using ResClassify.Api;
using Retrofit.Parameters;
using UniRx;
using UnityEngine;

namespace ResClassify.Scripts.Service
{
    public class UpdateLogApiService : ResClassifyBaseService<IUpdateLogApi>, IUpdateLogApi
    {
        
        public static UpdateLogApiService Instance;

        void Awake () {
            Instance = this;
            
            base.Awake();
        }
        
        public IObservable<UpdateLogLawItem>GetUpdateLogLaw([Query("version")] string version,
            [Query("file_type")] string type){
            return SendRequest<UpdateLogLawItem>(version, type);
        }
        
    }
}
