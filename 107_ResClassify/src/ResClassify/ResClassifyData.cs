/*
 * Wraps each remote resource-catalog and lobby request in a UniRx observable that a caller
 * subscribes to for one result. Every public method follows the same pattern. It first checks the
 * filter, where it has one. Observable.Create then starts a FrontCategoryApiService or
 * GameLobbyApiService call with values from the filter and from ResInfoConfig. The observable
 * forwards the first value and completes, or forwards the error. Errors that are ErrorMsgInfo are
 * logged field by field through PrintMessageInfo. No state is kept between calls: nothing runs
 * until Subscribe, and each subscription sends a fresh request.
 */
using System;
using System.Collections.Generic;
using HTTPClient;
using Newtonsoft.Json;
using UnityEngine;
using UniRx;
using ResClassify.Scripts.Adapter;
using ResClassify.Scripts.View.Comm;
using ResClassify.Scripts.Service;

namespace ResClassify
{
    using UniRx; // IObservable<T> is UniRx's here, not System's (net48 has both)
    /// <summary>
    /// The methods share no fields, so they can be called in any order and in parallel; the only
    /// shared piece is the PrintMessageInfo logging helper.
    /// </summary>
    public class ResClassifyData : ISingleton<ResClassifyData>
    {
        /// <summary>
        /// Requests the front categories for one dimension and tag. The null check runs before
        /// Observable.Create, so a missing filter is reported by returning a null observable, not
        /// through OnError; callers must test the result before subscribing.
        /// </summary>
        public IObservable<List<FrontCategoryItem>> GetFrontCategory(FrontCategoryFliter fliter)
        {
            if(fliter == null)
            {
                Debug.LogError("FrontCategoryFliter == null!!!");
                return null;
            }
            // Observable.Create is deferred: the service call below runs on each Subscribe, not
            // when this method returns, so subscribing twice sends two requests.
            return Observable.Create<List<FrontCategoryItem>>(
                x =>
                {
                    try
                    {
                        // The filter's dimensionId is first resolved through
                        // ResInfoConfig.GetCurrentTagByKey, and that result is sent with tagId.
                        // SubscribeOn only moves the act of subscribing to the thread pool; it
                        // does not move the callbacks that follow.
                        FrontCategoryApiService.Instance.GetFrontCategory(ResInfoConfig.Instance.GetCurrentTagByKey(fliter.dimensionId),fliter.tagId).SubscribeOn(Scheduler.ThreadPool).Subscribe(
                            info =>
                            {
                                // A successful response gives the subscriber exactly one value
                                // followed straight away by completion.
                                x.OnNext(info);
                                x.OnCompleted();
                            },
                            error =>
                            {
                                // The subscriber's error handler runs before the logging. An error
                                // that is not an ErrorMsgInfo becomes null in the cast, and
                                // PrintMessageInfo then logs nothing.
                                x.OnError(error);
                                PrintMessageInfo(error as ErrorMsgInfo, "GetFrontCategory");
                            }
                            );
                            
                    }
                    catch(Exception e)
                    {
                        // This catch only sees exceptions thrown while the request is being set
                        // up, such as one from the ResInfoConfig lookup; the success and error
                        // callbacks run later, outside this try.
                        Debug.Log("GetFrontCategory Exception!!!" + e.Message);
                    }

                    // Disposable.Empty means disposing the returned subscription does not
                    // unsubscribe from the service call, so a request in flight still finishes and
                    // still calls the observer.
                    return Disposable.Empty;
                }
                );
        }


        /// <summary>
        /// Fetches one page of resources for a dimension and tag, narrowed by words, page, size,
        /// sorts and style, and returns it as a BaseEntry of FrontCategoryResItem.
        /// </summary>
        public IObservable<BaseEntry<FrontCategoryResItem>> GetFrontCategoryList(FrontCategoryResFliter fliter)
        {
            if(fliter == null)
            {
                Debug.LogError("FrontCategoryResFliter == null!!!");
                return null;
            }
            return Observable.Create<BaseEntry<FrontCategoryResItem>>(
                x =>
                {
                    try
                    {
                            // Unlike GetCustomResList, this passes both sorts and style through to
                            // the service's GetCategoryList.
                            FrontCategoryApiService.Instance.GetCategoryList(ResInfoConfig.Instance.GetCurrentTagByKey(fliter.dimensionId), fliter.tagId, fliter.words, fliter.page, fliter.size, fliter.sorts, fliter.style).SubscribeOn(Scheduler.ThreadPool).Subscribe(
                             info =>
                             {
                                 var _list = info;
                                 x.OnNext(_list);
                                 x.OnCompleted();
                             },
                             error =>
                             {
                                 x.OnError(error);
                                 PrintMessageInfo(error as ErrorMsgInfo, "GetCategoryList");
                             }
                             );
                    }
                    catch (Exception e)
                    {
                        // Here a failure during setup is passed to the subscriber as OnError
                        // before it is logged.
                        x.OnError(e);
                        Debug.Log("GetFrontCategoryList Exception!!!" + e.Message);
                    }

                    return Disposable.Empty;
                }
                );
        }

        /// <summary>
        /// Same flow as GetFrontCategory, with the same resolved tag and tag id, but it calls
        /// GetFrontCategoryEntire on the service.
        /// </summary>
        public IObservable<List<FrontCategoryItem>> GetFrontCategoryEntire(FrontCategoryFliter fliter)
        {
            if (fliter == null)
            {
                Debug.LogError("FrontCategoryFliter == null!!!");
                return null;
            }
            return Observable.Create<List<FrontCategoryItem>>(
                x =>
                {
                    try
                    {
                        FrontCategoryApiService.Instance.GetFrontCategoryEntire(ResInfoConfig.Instance.GetCurrentTagByKey(fliter.dimensionId), fliter.tagId).SubscribeOn(Scheduler.ThreadPool).Subscribe(
                            info =>
                            {
                                x.OnNext(info);
                                x.OnCompleted();
                            },
                            error =>
                            {
                                x.OnError(error);
                                PrintMessageInfo(error as ErrorMsgInfo, "GetFrontCategoryEntire");
                            }
                            );
                        
                    }
                    catch (Exception e)
                    {
                        Debug.Log("GetFrontCategoryEntire Exception!!!" + e.Message);
                    }

                    return Disposable.Empty;
                }
                );
        }

        /// <summary>
        /// Fetches a page of custom resources. Only words, page and size go with the resolved
        /// dimension tag and tagId, so the filter's sorts and style are not sent.
        /// </summary>
        public IObservable<BaseEntry<FrontCategoryResItem>> GetCustomResList(FrontCategoryResFliter fliter)
        {
            if(fliter == null)
            {
                Debug.LogError("GetCustomResList FrontCategoryResFliter == null!!!");
                return null;
            }
            
            return Observable.Create<BaseEntry<FrontCategoryResItem>>(
                x =>
                {
                    try
                    {
                            FrontCategoryApiService.Instance.GetCustomResList(ResInfoConfig.Instance.GetCurrentTagByKey(fliter.dimensionId), fliter.tagId, fliter.words, fliter.page, fliter.size).SubscribeOn(Scheduler.ThreadPool).Subscribe(
                             info =>
                             {
                                     var _list = info;
                                     x.OnNext(_list);
                                     x.OnCompleted();
                             },
                             error =>
                             {
                                     x.OnError(error);
                                     PrintMessageInfo(error as ErrorMsgInfo, "GetCustomResList");
                             }
                             );
                        
                    }
                    catch (Exception e)
                    {
                        x.OnError(e);
                        Debug.Log("GetCustomResList Exception!!!" + e.Message);
                    }

                    return Disposable.Empty;
                }
                );
           
        }

        /// <summary>
        /// Takes no arguments. The area is read from ResInfoConfig.GetArea when the observable is
        /// subscribed, not when this method is called.
        /// </summary>
        public IObservable<List<FrontCategoryTagItem>> GetTagDimensionByArea()
        {
            return Observable.Create<List<FrontCategoryTagItem>>(
                x =>
                {
                    try
                    {
                        // The area dimensions are requested under the fixed key "LANBETEC". This
                        // call applies both a thread-pool and a main-thread SubscribeOn; neither
                        // one moves where OnNext is delivered.
                        FrontCategoryApiService.Instance.GetTagDimensionByArea("LANBETEC", ResInfoConfig.Instance.GetArea()).SubscribeOn(Scheduler.ThreadPool).SubscribeOnMainThread().Subscribe(
                            info =>
                            {
                                // The as cast yields null when the result is not a
                                // List<FrontCategoryTagItem>, and that null is emitted as the
                                // value rather than raised as an error.
                                var _list = info as List<FrontCategoryTagItem>;
                                x.OnNext(_list);
                                x.OnCompleted();
                            }, 
                            error =>
                            {
                                x.OnError(error);
                                // The area is read again for the log, which records the value at
                                // the time of failure.
                                Debug.Log("GetTagDimensionByArea error!!! area = " + ResInfoConfig.Instance.GetArea());
                                PrintMessageInfo(error as ErrorMsgInfo, "GetTagDimensionByArea");
                            }
                            );
                        
                    }
                    catch (Exception e)
                    {
                        x.OnError(e);
                        Debug.Log("GetTagDimensionByArea error!!! area = " + ResInfoConfig.Instance.GetArea());
                    }

                    return Disposable.Empty;
                }
                );
        }

        /// <summary>
        /// Works like the area variant but is keyed by ResInfoConfig.GetProjectId. It applies only
        /// SubscribeOnMainThread, so subscribing to the service is scheduled onto Unity's main
        /// thread instead of the thread pool.
        /// </summary>
        public IObservable<List<FrontCategoryTagItem>> GetTagDimensionByProjectId()
        {
            return Observable.Create<List<FrontCategoryTagItem>>(
                x =>
                {
                    try
                    {
                        FrontCategoryApiService.Instance.GetTagDimensionByProjectId(ResInfoConfig.Instance.GetProjectId()).SubscribeOnMainThread().Subscribe(
                            info =>
                            {
                                // As in the area variant, a result of another type becomes a null
                                // value rather than an error.
                                var _list = info as List<FrontCategoryTagItem>;
                                x.OnNext(_list);
                                x.OnCompleted();
                            }, 
                            error =>
                            {
                                x.OnError(error);
                                Debug.Log("GetTagDimensionByProjectId error!!! ProjectId = " + ResInfoConfig.Instance.GetProjectId());
                                PrintMessageInfo(error as ErrorMsgInfo, "GetTagDimensionByProjectId");
                            }
                            );
                        
                    }
                    catch (Exception e)
                    {
                        x.OnError(e);
                        Debug.Log("GetTagDimensionByProjectId error!!! ProjectId = " + ResInfoConfig.Instance.GetProjectId());
                    }

                    return Disposable.Empty;
                }
                );
        }

        //获取资源地址
        public IObservable<FrontCategoryResUrl> GetResDownLoadUrl(string id, string category, string platform)
        {
            // id, category and platform are passed to the service unchecked; no validation happens
            // at this layer.
            return Observable.Create<FrontCategoryResUrl>(
                x =>
                {
                    try
                    {
                        FrontCategoryApiService.Instance.GetResDownLoadUrl(id, category, platform).SubscribeOn(Scheduler.ThreadPool).Subscribe(
                            info =>
                            {
                                x.OnNext(info);
                                x.OnCompleted();
                            },
                            error =>
                            {
                                x.OnError(error);
                                PrintMessageInfo(error as ErrorMsgInfo, "GetResDownLoadUrl");
                            }    
                            );
                       
                    }
                    catch (Exception e)
                    {
                        x.OnError(e);
                        Debug.Log("GetSpecialRecommendationsResourcesUrl error!!!" + e.Message);
                    }

                    return Disposable.Empty;
                }
                );
        }

        /// <summary>
        /// Searches resources by resolved dimension tag, tagId, words, page, size and sorts; style
        /// is not sent. A null request returns null without writing any log line.
        /// </summary>
        public IObservable<BaseEntry<FrontCategoryResItem>> GetResSearchDetail(FrontCategoryResFliter request)
        {
            if(request == null)
            {
                return null;
            }
            return Observable.Create<BaseEntry<FrontCategoryResItem>>(
                x =>
                {
                    try
                    {

                        FrontCategoryApiService.Instance.GetResSearchDetail(ResInfoConfig.Instance.GetCurrentTagByKey(request.dimensionId), request.tagId, request.words, request.page, request.size, request.sorts).SubscribeOn(Scheduler.ThreadPool).Subscribe(
                            info =>
                            {
                                var _list = info;
                                x.OnNext(_list);
                                x.OnCompleted();
                            },
                            error =>
                            {
                                x.OnError(error);
                                PrintMessageInfo(error as ErrorMsgInfo, "GetResSearchDetail");
                            }
                            );
                    }
                    catch (Exception e)
                    {
                        x.OnError(e);
                        Debug.Log("GetResSearchDetail error!!!" + e.Message);
                    }

                    return Disposable.Empty;
                }
                );
        }

        /// <summary>
        /// Lists lobby entries through GameLobbyApiService using words, page, size, sorts, type and
        /// tenantId. There is no null check, so a null filter throws when fliter.words is read
        /// inside the try. The catch passes that exception to OnError, so the caller gets an error
        /// instead of a null observable.
        /// </summary>
        public IObservable<BaseEntry<FrontCategoryResItem>> GetLobbyList(FrontCategoryResFliter fliter)
        {
            return Observable.Create<BaseEntry<FrontCategoryResItem>>(
                x =>
                {
                    try
                    {
                        GameLobbyApiService.Instance.GetLobbyList(fliter.words,fliter.page,fliter.size,fliter.sorts, fliter.type, fliter.tenantId).SubscribeOn(Scheduler.ThreadPool).Subscribe(
                            info =>
                            {
                                x.OnNext(info);
                                x.OnCompleted();
                            },
                            error =>
                            {
                                // The raw error message is logged first. PrintMessageInfo then
                                // adds the structured fields when the error is an ErrorMsgInfo.
                                Debug.Log(error.Message);
                                x.OnError(error);
                                PrintMessageInfo(error as ErrorMsgInfo, "GetLobbyList");
                                
                            }
                            );
                    }
                    catch (Exception e)
                    {
                        x.OnError(e);
                        Debug.Log("e:" + e.Message);
                    }
                    return Disposable.Empty;
                }
                );

        }

        /// <summary>
        /// Fetches the resources related to resId for the given formatType; the list is passed on
        /// exactly as the service returns it.
        /// </summary>
        public IObservable<List<FrontCategoryResItem>> GetRelationList(string resId, string formatType)
        {
            return Observable.Create<List<FrontCategoryResItem>>(
                x =>
                {
                    try
                    {
                        FrontCategoryApiService.Instance.GetRelationList(resId, formatType).SubscribeOn(Scheduler.ThreadPool).Subscribe(
                            info =>
                            {
                                x.OnNext(info);
                                x.OnCompleted();
                            },
                            error =>
                            {
                                x.OnError(error);
                                PrintMessageInfo(error as ErrorMsgInfo, "GetRelationList");
                            }
                            );
                    }
                    catch (Exception e)
                    {
                        // Both the id and the exception message are logged, so a failed setup can
                        // be tied to the resource it was for.
                        x.OnError(e);
                        Debug.Log("GetRelationList error!!! id = " + resId);
                        Debug.Log("e:" + e.Message);
                    }

                    return Disposable.Empty;
                }
                );
        }

        //获取资源地址
        public IObservable<FrontCategoryResUrl> GetFrontCategoryResourcesUrl(string id,string category,string platform)
        {
            // Same request shape as GetResDownLoadUrl, and it also emits a FrontCategoryResUrl,
            // but it calls GetFrontCategoryResourcesUrl on the service.
            return Observable.Create<FrontCategoryResUrl>(
                x =>
                {
                    try
                    {
                        FrontCategoryApiService.Instance.GetFrontCategoryResourcesUrl(id, category, platform).SubscribeOn(Scheduler.ThreadPool).Subscribe(
                            info =>
                            {
                                x.OnNext(info);
                                x.OnCompleted();
                            },
                            error =>
                            {
                                x.OnError(error);
                                PrintMessageInfo(error as ErrorMsgInfo, "GetFrontCategoryResourcesUrl");
                            }
                            );
                    }
                    catch (Exception e)
                    {
                        x.OnError(e);
                        Debug.Log("GetFrontCategoryResourcesUrl error!!!");
                    }

                    return Disposable.Empty;
                }
                );
        }

        //获取资源信息
        public IObservable<FrontCategoryResItem> GetFrontCategoryResInfo(string resId)
        {
            // Fetches the details of a single resource by resId. Both failure paths log the id, so
            // the failing lookup can be identified.
            return Observable.Create<FrontCategoryResItem>(
                x =>
                {
                    try
                    {
                        FrontCategoryApiService.Instance.GetFrontCategoryResInfo(resId).SubscribeOn(Scheduler.ThreadPool).Subscribe(
                           info =>
                           {
                               x.OnNext(info);
                               x.OnCompleted();
                           },
                           error =>
                           {
                               x.OnError(error);
                               Debug.Log("GetFrontCategoryResInfo error!!! id = " + resId);
                               PrintMessageInfo(error as ErrorMsgInfo, "GetFrontCategoryResInfo");
                           }
                           );
                    }
                    catch (Exception e)
                    {
                        x.OnError(e);
                        Debug.Log("GetFrontCategoryResInfo error!!! id = " + resId);
                    }

                    return Disposable.Empty;
                }
                );
        }

        //大厅用户空间
        public IObservable<BaseEntry<FrontCategoryResItem>> GetPersonalList(LobbyItemFliter fliter)
        {
            // Pages the user's lobby items by page, size, sorts and status. A null filter logs an
            // error and returns a null observable.
            if(fliter == null)
            {
                Debug.LogError("LobbyItemFliter == null!!!");
                return null;
            }
            return Observable.Create<BaseEntry<FrontCategoryResItem>>(
                x =>
                {
                    try
                    {
                        // status is passed on only here; the template and lobby lists send no
                        // status.
                        GameLobbyApiService.Instance.GetPersonalList(fliter.page, fliter.size, fliter.sorts, fliter.status).SubscribeOn(Scheduler.ThreadPool).Subscribe(
                                 info =>
                                 {
                                     x.OnNext(info);
                                     x.OnCompleted();
                                 },
                                 error =>
                                 {
                                     x.OnError(error);
                                     PrintMessageInfo(error as ErrorMsgInfo, "GetPersonalList");
                                 }
                                 );
                    }
                    catch (Exception e)
                    {
                        Debug.Log("GetPersonalList Exception!!!" + e.Message);
                    }

                    return Disposable.Empty;
                }
                );
        }

        //大厅模板
        public IObservable<BaseEntry<FrontCategoryResItem>> GetTemplateList(LobbyItemFliter fliter)
        {
            // The template list sends only page, size and sorts. Its error path logs error.Message
            // directly and does not call PrintMessageInfo.
            if(fliter == null)
            {
                Debug.LogError("LobbyItemFliter == null!!!");
                return null;
            }
            return Observable.Create<BaseEntry<FrontCategoryResItem>>(
                x =>
                {
                    try
                    {

                        GameLobbyApiService.Instance.GetTemplateList(fliter.page, fliter.size, fliter.sorts).SubscribeOn(Scheduler.ThreadPool).Subscribe(
                            info =>
                            {
                                x.OnNext(info);
                                x.OnCompleted();
                            },
                            error =>
                            {
                                x.OnError(error);
                                Debug.Log("GetLobbyList error!!!"+ error.Message);
                            }
                            );
                    }
                    catch(Exception e)
                    {
                        Debug.Log("GetLobbyList Exception!!!" + e.Message);
                    }

                    return Disposable.Empty;
                }
                );
        }

        /// <summary>
        /// Looks up the app's resource info by appId, version and accessType, and emits a single
        /// LobbyResItem.
        /// </summary>
        public IObservable<LobbyResItem> GetAppResInfo(LobbyProductInfoFliter fliter)
        {
            if(fliter == null)
            {
                Debug.LogError("LobbyItemFliter == null!!!");
                return null;
            }
            return Observable.Create<LobbyResItem>(
                x =>
                {
                    try
                    {

                        GameLobbyApiService.Instance.GetAppResInfo(fliter.appId, fliter.version, fliter.accessType).SubscribeOn(Scheduler.ThreadPool).Subscribe(
                            info =>
                            {
                                x.OnNext(info);
                                x.OnCompleted();
                            },
                            error =>
                            {
                                x.OnError(error);
                                // Only the nested response message is logged, and only when the
                                // error is an ErrorMsgInfo whose responseErrorMsgInfo is not null.
                                // Any other error reaches the subscriber but leaves no log.
                                var _errorInfo = error as ErrorMsgInfo;
                                if(_errorInfo != null && _errorInfo.responseErrorMsgInfo != null)
                                {
                                    Debug.Log("GetAppResInfo error!!!" + _errorInfo.responseErrorMsgInfo.message);
                                }
                            }
                            );
                    }
                    catch (Exception e)
                    {
                        Debug.Log("GetAppResInfo Exception!!!" + e.Message);
                    }

                    return Disposable.Empty;
                }
                );
        }

        /// <summary>
        /// Writes an ErrorMsgInfo as separate log lines, each prefixed with the calling method's
        /// name. A null argument, such as the cast result of an error that is not ErrorMsgInfo,
        /// writes nothing.
        /// </summary>
        void PrintMessageInfo(ErrorMsgInfo error,string methodName)
        {
            if(error != null)
            {
                Debug.Log(methodName + " errormessage ======" + error.message);
                Debug.Log(methodName + " code ======" + error.code);
                Debug.Log(methodName + " url ======" + error.url);
                // The nested response details are optional, so they are logged only when present.
                if(error.responseErrorMsgInfo != null)
                {
                    Debug.Log(methodName + " responseErrorMsgInfo code ========= " + error.responseErrorMsgInfo.code);
                    Debug.Log(methodName + " responseErrorMsgInfo message =========" + error.responseErrorMsgInfo.message);
                }
            }
        }
    }
}
