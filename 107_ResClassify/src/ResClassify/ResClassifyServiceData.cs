/*
 * Wraps the calls of FrontCategoryApiService in UniRx observables that return front-category data:
 * category tags, paged resource lists, tag dimensions, search results, download URLs and single
 * resource details. Each method builds a cold observable with Observable.Create, so a request
 * starts only when someone subscribes, and it starts again for every new subscriber. Each value
 * that arrives is passed to the subscriber, and the sequence is completed right after it. Errors
 * are passed on and then logged. Three of the methods then write successful results into
 * FrontCategoryCache, and they do this after the subscriber has already been completed.
 */
using ResCache;
using System;
using System.Collections.Generic;
using System.IO;
using ResClassify.Scripts;
using UniRx;
using UnityEngine;
using ResClassify.Scripts.Adapter;

namespace ResClassify
{
    using UniRx; // IObservable<T> is UniRx's here, not System's (net48 has both)
    /// <summary>
    /// Reached through the lazily created Instance singleton. It meets IFrontCategory by adding
    /// caching and logging around FrontCategoryApiService.
    /// </summary>
    public class ResClassifyServiceData : IFrontCategory
    {
        /// <summary>
        /// Holds nothing until Instance is first read. After that, the same object is returned for
        /// the rest of the process.
        /// </summary>
        private static ResClassifyServiceData instance = null;
        public static ResClassifyServiceData Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ResClassifyServiceData();
                }

                return instance;
            }
        }

        /// <summary>
        /// Returns null instead of an observable when fliter is null, so callers must check for
        /// null before subscribing.
        /// </summary>
        public IObservable<List<FrontCategoryItem>> GetFrontCategory(FrontCategoryFliter fliter)
        {
            if (fliter == null)
            {
                Debug.LogError("FrontCategoryFliter == null!!!");
                return null;
            }
            // None of this runs until someone subscribes. The try/catch only catches exceptions
            // thrown while the request is built and subscribed. Failures after that reach the
            // error callback instead.
            return Observable.Create<List<FrontCategoryItem>>(x =>
            {
                try
                {
                    // fliter.dimensionId is used as a key to look up the current tag in
                    // ResInfoConfig, and that tag is sent to the service. fliter.tagId is sent
                    // unchanged.
                    FrontCategoryApiService.Instance.GetFrontCategory(ResInfoConfig.Instance.GetCurrentTagByKey(fliter.dimensionId), fliter.tagId)
                       .SubscribeOn(Scheduler.ThreadPool)
                       .Subscribe(info =>
                       {
                           // The subscriber gets the data and completes before the cache is
                           // touched. So code in OnNext or OnCompleted that reads
                           // FrontCategoryCache still sees the old tag list.
                           x.OnNext(info);
                           x.OnCompleted();
                           // When the request had no tagId and returned items, the tag list is
                           // first cleared for the dimensionId of the first item. For example, an
                           // empty tagId with three items in dimension D clears D and then
                           // rebuilds it from those three items.
                           if (String.IsNullOrEmpty(fliter.tagId) && info != null && info.Count > 0)
                           {
                               ResCache.FrontCategoryCache.Instance.ClearTagListByDimension(info[0].dimensionId);
                           }
                           // The subscriber has already completed at this point, so a cache
                           // failure is only logged and never reaches the observer.
                           try
                           {
                               // Runs for every response, including null or empty ones. The
                               // clearing step above only runs for non-empty results.
                               ResCache.FrontCategoryCache.Instance.CreateTagList(info);
                           }
                           catch (Exception exp)
                           {
                               Debug.LogError("GetFrontCategoryItemList error: " + exp);
                           }

                       }, error =>
                       {
                           x.OnError(error);
                           LogUtils.Instance.PrintMessageInfo((ErrorMsgInfo)error, "GetFrontCategory");
                       });
                }
                catch (Exception exp)
                {
                    x.OnError(exp);
                    UnityEngine.Debug.Log("GetFrontCategory Exception!!!" + exp.Message);
                }
                // Disposing what the caller gets does not cancel the inner service subscription,
                // so a request already started still finishes and still updates the cache.
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Returns null when fliter is null. Otherwise it asks the service for one page of
        /// resources, using words, page, size, sorts and style from the filter, and then caches the
        /// page.
        /// </summary>
        public IObservable<BaseEntry<FrontCategoryResItem>> GetFrontCategoryList(FrontCategoryResFliter fliter)
        {
            if (fliter == null)
            {
                Debug.LogError("FrontCategoryResFliter == null!!!");
                return null;
            }
            return Observable.Create<BaseEntry<FrontCategoryResItem>>(x =>
            {
                try
                {
                    FrontCategoryApiService.Instance.GetCategoryList(ResInfoConfig.Instance.GetCurrentTagByKey(fliter.dimensionId), fliter.tagId, fliter.words, fliter.page, fliter.size, fliter.sorts, fliter.style)
                        .SubscribeOn(Scheduler.ThreadPool)
                       .Subscribe(info =>
                       {
                           BaseEntry<FrontCategoryResItem> cloneInfo = info;
                           x.OnNext(cloneInfo);
                           x.OnCompleted();
                           // Results are cached only when the page has at least one item. The key
                           // is the raw fliter.tagId and fliter.dimensionId, not the tag that was
                           // resolved for the request.
                           if (info != null && info.GetItem() != null && info.GetItem().Count > 0)
                           {
                               ResCache.FrontCategoryCache.Instance.CreateResourceList(info.GetItem(), fliter.tagId, fliter.dimensionId);
                           }
                       }, error =>
                       {
                           x.OnError(error);
                           LogUtils.Instance.PrintMessageInfo((ErrorMsgInfo)error, "GetFrontCategoryList");
                       });
                }
                catch (Exception exp)
                {
                    x.OnError(exp);
                    UnityEngine.Debug.Log("GetFrontCategoryList Exception!!!" + exp.Message);
                }
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Asks for the tag dimensions of the area taken from ResInfoConfig, passing the fixed
        /// first argument shown. It then registers the tagIds it gets back as cache dimensions.
        /// </summary>
        public IObservable<List<FrontCategoryTagItem>> GetTagDimensionByArea()
        {
            return Observable.Create<List<FrontCategoryTagItem>>(x =>
            {
                try
                {
                    FrontCategoryApiService.Instance.GetTagDimensionByArea("LANBETEC", ResInfoConfig.Instance.GetArea())
                        .SubscribeOn(Scheduler.ThreadPool).SubscribeOnMainThread()
                       .Subscribe(info =>
                       {
                           List<FrontCategoryTagItem> list = info;
                           x.OnNext(list);
                           x.OnCompleted();
                           if (list != null && list.Count > 0)
                           {
                               // The tagIds are copied in the order they arrive. For example,
                               // items with tagIds A and B become ["A","B"] and are passed to
                               // CreateDimensions. An empty or null result leaves the dimensions
                               // unchanged.
                               List<string> tagList = new List<string>();
                               for (int i = 0; i < list.Count; i++)
                               {
                                   tagList.Add(list[i].tagId);
                               }
                               ResCache.FrontCategoryCache.Instance.CreateDimensions(tagList);
                           }
                       }, error =>
                       {
                           x.OnError(error);
                           // The area is read from ResInfoConfig again here, so it shows the value
                           // at the moment of the error, which may differ from the one used in the
                           // request.
                           UnityEngine.Debug.Log("GetTagDimensionByArea error!!! area = " + ResInfoConfig.Instance.GetArea());
                           LogUtils.Instance.PrintMessageInfo((ErrorMsgInfo)error, "GetTagDimensionByArea");
                       });
                }
                catch (Exception exp)
                {
                    x.OnError(exp);
                    UnityEngine.Debug.Log("GetTagDimensionByArea error!!! area = " + ResInfoConfig.Instance.GetArea());
                }

                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Passes the service result straight through, with no caching. The id, category and
        /// platform are sent unchecked, even when they are null.
        /// </summary>
        public IObservable<FrontCategoryResUrl> GetResDownLoadUrl(string id, string category, string platform)
        {
            return Observable.Create<FrontCategoryResUrl>(x =>
            {
                try
                {
                    FrontCategoryApiService.Instance.GetResDownLoadUrl(id, category, platform)
                        .SubscribeOn(Scheduler.ThreadPool)
                       .Subscribe(info =>
                       {
                           x.OnNext(info);
                           x.OnCompleted();
                       }, error =>
                       {
                           x.OnError(error);
                           LogUtils.Instance.PrintMessageInfo((ErrorMsgInfo)error, "GetResDownLoadUrl");
                       });
                }
                catch (Exception exp)
                {
                    x.OnError(exp);
                    UnityEngine.Debug.Log("GetResDownLoadUrl error!!!" + exp.Message);
                }
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Returns null without logging when request is null. Unlike GetFrontCategoryList, it sends
        /// no style and does not write results into the cache.
        /// </summary>
        public IObservable<BaseEntry<FrontCategoryResItem>> GetResSearchDetail(FrontCategoryResFliter request)
        {
            if (request == null)
            {
                return null;
            }

            return Observable.Create<BaseEntry<FrontCategoryResItem>>(x =>
            {
                try
                {
                    // The dimension key is resolved through ResInfoConfig in the same way as in
                    // the list request, so both requests work on the same current tag.
                    FrontCategoryApiService.Instance.GetResSearchDetail(ResInfoConfig.Instance.GetCurrentTagByKey(request.dimensionId), request.tagId, request.words, request.page, request.size, request.sorts)
                        .SubscribeOn(Scheduler.ThreadPool)
                       .Subscribe(info =>
                       {
                           BaseEntry<FrontCategoryResItem> cloneInfo = info;
                           x.OnNext(cloneInfo);
                           x.OnCompleted();
                       }, error =>
                       {
                           x.OnError(error);
                           LogUtils.Instance.PrintMessageInfo((ErrorMsgInfo)error, "GetResSearchDetail");
                       });
                }
                catch (Exception exp)
                {
                    x.OnError(exp);
                    UnityEngine.Debug.Log("GetResSearchDetail error!!!" + exp.Message);
                }
                return Disposable.Empty;
            });
        }



        /// <summary>
        /// Follows the same pass-through pattern as GetResDownLoadUrl, but uses the service's
        /// GetFrontCategoryResourcesUrl request. No cache is involved.
        /// </summary>
        public IObservable<FrontCategoryResUrl> GetFrontCategoryResourcesUrl(string id, string category, string platform)
        {
            return Observable.Create<FrontCategoryResUrl>(x =>
            {
                try
                {
                    FrontCategoryApiService.Instance.GetFrontCategoryResourcesUrl(id, category,platform)
                        .SubscribeOn(Scheduler.ThreadPool)
                       .Subscribe(info =>
                       {
                           x.OnNext(info);
                           x.OnCompleted();
                       }, error =>
                       {
                           x.OnError(error);
                           LogUtils.Instance.PrintMessageInfo((ErrorMsgInfo)error, "GetFrontCategoryResourcesUrl");
                       });
                }
                catch (Exception exp)
                {
                    x.OnError(exp);
                    // Unlike the other catch blocks, this one logs no exception message. The
                    // exception itself still goes to the subscriber through OnError.
                    UnityEngine.Debug.Log("GetFrontCategoryResourcesUrl error!!!");
                }
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Fetches the details of one resource by resId. The id is included in both failure logs so
        /// the failing request can be found.
        /// </summary>
        public IObservable<FrontCategoryResItem> GetFrontCategoryResInfo(string resId)
        {
            return Observable.Create<FrontCategoryResItem>(x =>
            {
                try
                {
                    FrontCategoryApiService.Instance.GetFrontCategoryResInfo(resId)
                        .SubscribeOn(Scheduler.ThreadPool)
                       .Subscribe(info =>
                       {
                           x.OnNext(info);
                           x.OnCompleted();
                       }, error =>
                       {
                           x.OnError(error);
                           UnityEngine.Debug.Log("GetFrontCategoryResInfo error!!! id = " + resId);
                           LogUtils.Instance.PrintMessageInfo((ErrorMsgInfo)error, "GetFrontCategoryResInfo");
                       });
                }
                catch (Exception exp)
                {
                    x.OnError(exp);
                    UnityEngine.Debug.Log("GetFrontCategoryResInfo error!!! id = " + resId);
                }
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Requests the dimensions for the project id from ResInfoConfig. Unlike
        /// GetTagDimensionByArea, it does not register the results in FrontCategoryCache.
        /// </summary>
        public IObservable<List<FrontCategoryTagItem>> GetTagDimensionByProject()
        {
            return Observable.Create<List<FrontCategoryTagItem>>(x =>
            {
                try
                {
                    FrontCategoryApiService.Instance.GetTagDimensionByProjectId(ResInfoConfig.Instance.GetProjectId())
                        .SubscribeOn(Scheduler.ThreadPool).SubscribeOnMainThread()
                       .Subscribe(info =>
                       {
                           List<FrontCategoryTagItem> list = info;
                           x.OnNext(list);
                           x.OnCompleted();
                       }, error =>
                       {
                           x.OnError(error);
                           UnityEngine.Debug.Log("GetTagDimensionByProjectId error!!! area = " + ResInfoConfig.Instance.GetProjectId());
                           LogUtils.Instance.PrintMessageInfo((ErrorMsgInfo)error, "GetTagDimensionByProject");
                       });
                }
                catch (Exception exp)
                {
                    // Only exceptions thrown while building or subscribing the service request
                    // reach this point. Failures reported later by the service reach the error
                    // callback above.
                    x.OnError(exp);
                    UnityEngine.Debug.Log("GetTagDimensionByProjectId error!!! area = " + ResInfoConfig.Instance.GetProjectId());
                }
                return Disposable.Empty;
            });
        }
    }
}
