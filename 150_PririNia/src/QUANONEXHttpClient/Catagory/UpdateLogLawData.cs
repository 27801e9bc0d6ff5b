/*
 * Fetches either the update log or the user agreement for a given version as an observable. Both
 * methods call the same UpdateLogLawService.GetUpdateLogLaw and differ only in the fixed type
 * string they pass, "UPDATE_LOG" or "USER_AGREEMENT". The request is sent only when something
 * subscribes, and each subscription sends it again. The service subscription runs on the thread
 * pool, and its item is forwarded as one OnNext followed by OnCompleted.
 */
using UniRx;
using PririNia.QUANONEXHttpClient.Bean;
using PririNia.RestClient.Service;

namespace PririNia.QUANONEXHttpClient.Catagory
{
    public class UpdateLogLawData : ISingleton<UpdateLogLawData>
    {
        /// <summary>
        /// Returns null for a null version. Service errors are logged and passed to the
        /// subscriber.
        /// </summary>
        public IObservable<UpdateLogLawItem> GetUpdateLog(string version)
        {
            if (version == null)
            {
                return null;
            }

            return Observable.Create<UpdateLogLawItem>(x =>
            {
                try
                {
                    // The fixed type string selects the update log; GetLaw passes "USER_AGREEMENT"
                    // to this same call.
                    UpdateLogLawService.Instance.GetUpdateLogLaw(version, "UPDATE_LOG")
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            // One item followed by completion, so the subscriber receives a single
                            // document entry.
                            x.OnNext(info);
                            x.OnCompleted();
                        }, error =>
                        {
                            UnityEngine.Debug.Log("UpdateLog error!!!");
                            x.OnError(error);
                        });
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.Log("UpdateLog error!!!" + e.Message);
                }

                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Same shape as GetUpdateLog, but for the user agreement; a null version also gives a null
        /// observable, so check before subscribing.
        /// </summary>
        public IObservable<UpdateLogLawItem> GetLaw(string version)
        {
            if (version == null)
            {
                return null;
            }

            return Observable.Create<UpdateLogLawItem>(x =>
            {
                try
                {
                    // Only the type string differs from GetUpdateLog, and the version is sent
                    // unchanged.
                    UpdateLogLawService.Instance.GetUpdateLogLaw(version, "USER_AGREEMENT")
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            x.OnNext(info);
                            x.OnCompleted();
                        }, error =>
                        {
                            UnityEngine.Debug.Log("Law error!!!");
                            x.OnError(error);
                        });
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.Log("Law error!!!" + e.Message);
                }

                return Disposable.Empty;
            });
        }

    }
}
