/*
 * Turns FrontCategoryApiService requests into UniRx observables for callers: categories,
 * recommendations, paged resource lists, resource and download URLs, tag dimensions, word lookups
 * and related resources. Each method wraps one service call in Observable.Create, so no request is
 * sent until something subscribes, and each new subscription sends it again. Inside, the service
 * observable is subscribed on the thread pool. Its value is passed on as one OnNext followed by
 * OnCompleted, and its error is logged and passed on through OnError. Several methods first map a
 * dimension id to a tag through ResInfoConfig.Instance.GetCurrentTagByKey, and most of the methods
 * that take a filter or request object return null when that object is null.
 */
using System.Collections.Generic;
using UniRx;
using PririNia.QUANONEXHttpClient.Bean;
using PririNia.RestClient.Service;

namespace PririNia.QUANONEXHttpClient.Catagory
{
    /// <summary>
    /// Has no fields of its own, and every call goes straight to the service and config singletons,
    /// so a result never depends on an earlier call on this class.
    /// </summary>
    public class FrontCategoryData : ISingleton<FrontCategoryData>
    {
        /// <summary>
        /// Gets the front category items for the tag mapped from fliter.dimensionId and for
        /// fliter.tagId, and emits them as one list.
        /// </summary>
        public IObservable<List<FrontCategoryItem>> GetFrontCategory(FrontCategoryFliter fliter)
        {
            // A null filter gives a null observable instead of an error, so callers must check the
            // result before subscribing.
            if (fliter == null)
            {
                return null;
            }

            // Service errors are logged here and passed on through OnError, so a failed request
            // still reaches the subscriber.
            return Observable.Create<List<FrontCategoryItem>>(x =>
            {
                try
                {
                    // The dimension id is not sent as it is: GetCurrentTagByKey turns it into the
                    // tag the service expects, using whatever ResInfoConfig holds when the
                    // subscription starts.
                    FrontCategoryApiService.Instance.GetFrontCategory(ResInfoConfig.Instance.GetCurrentTagByKey(fliter.dimensionId), fliter.tagId)
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            // OnNext followed by OnCompleted hands the subscriber the single
                            // result and then ends the sequence.
                            x.OnNext(info);
                            x.OnCompleted();
                        }, error =>
                        {
                            // Only fixed text is logged here; the error object itself goes on to
                            // the subscriber.
                            UnityEngine.Debug.Log("GetFrontCategory error!!!");
                            x.OnError(error);
                        });
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.Log("GetFrontCategory error!!!" + e.Message);
                }

                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Same flow as GetFrontCategory, sent to the special recommendations endpoint, with the
        /// same tag mapping and the same list result.
        /// </summary>
        public IObservable<List<FrontCategoryItem>> GetSpecialRecommendations(FrontCategoryFliter fliter)
        {
            return Observable.Create<List<FrontCategoryItem>>(x =>
            {
                try
                {
                    FrontCategoryApiService.Instance.GetSpecialRecommendations(ResInfoConfig.Instance.GetCurrentTagByKey(fliter.dimensionId), fliter.tagId)
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            x.OnNext(info);
                            x.OnCompleted();
                        }, error =>
                        {
                            UnityEngine.Debug.Log("GetSpecialRecommendations error!!!");
                            x.OnError(error);
                        });
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.Log("GetSpecialRecommendations error!!!" + e.Message);
                }

                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Unlike the first two methods, an exception thrown while starting the call reaches the
        /// subscriber through OnError. An error reported by the service is logged and forwarded too.
        /// </summary>
        public IObservable<BusinessEntry<FrontCategoryResItem>> GetFrontCategoryList(FrontCategoryCopyRequest request)
        {
            // Returns null instead of an observable when request is null, so check before
            // subscribing.
            if (request == null)
            {
                return null;
            }

            return Observable.Create<BusinessEntry<FrontCategoryResItem>>(x =>
            {
                try
                {
                    // Arguments go in this order: mapped tag, tag id, search words, page, size,
                    // sorts. Only the dimension id is transformed; the paging and sort values pass
                    // through untouched.
                    FrontCategoryApiService.Instance.GetCategoryCopyList(ResInfoConfig.Instance.GetCurrentTagByKey(request.dimensionId), request.tagId, request.words, request.page, request.size, request.sorts)
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            BusinessEntry<FrontCategoryResItem> item = info;

                            // The page comes back as one BusinessEntry, emitted once before
                            // completion.
                            x.OnNext(item);
                            x.OnCompleted();

                        }, error =>
                        {
                            UnityEngine.Debug.Log("GetFrontCategoryList error!!!");
                            x.OnError(error);
                        });
                }
                catch (System.Exception e)
                {
                    x.OnError(e);
                    UnityEngine.Debug.Log("GetFrontCategoryList error!!!" + e.Message);
                }

                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Same request shape and null rule as GetFrontCategoryList, except that the first argument
        /// is fixed.
        /// </summary>
        public IObservable<BusinessEntry<FrontCategoryResItem>> GetFrontCategoryListLocalUse(FrontCategoryCopyRequest request)
        {
            if (request == null)
            {
                return null;
            }

            return Observable.Create<BusinessEntry<FrontCategoryResItem>>(x =>
            {
                try
                {
                    // "SYSTEM_STORE" takes the place of the tag that would be mapped from
                    // request.dimensionId, so dimensionId has no effect here; tagId, words, page,
                    // size and sorts are still passed on.
                    FrontCategoryApiService.Instance.GetCategoryCopyList("SYSTEM_STORE", request.tagId, request.words, request.page, request.size, request.sorts)
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            BusinessEntry<FrontCategoryResItem> item = info;

                            x.OnNext(item);
                            x.OnCompleted();

                        }, error =>
                        {
                            UnityEngine.Debug.Log("GetFrontCategoryList error!!!");
                            x.OnError(error);
                        });
                }
                catch (System.Exception e)
                {
                    x.OnError(e);
                    UnityEngine.Debug.Log("GetFrontCategoryList error!!!" + e.Message);
                }

                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Paged list from the special recommendations endpoint, built from the same request fields
        /// as GetFrontCategoryList.
        /// </summary>
        public IObservable<BusinessEntry<FrontCategoryResItem>> GetSpecialRecommendationsList(FrontCategoryCopyRequest request)
        {
            if (request == null)
            {
                return null;
            }

            return Observable.Create<BusinessEntry<FrontCategoryResItem>>(x =>
            {
                try
                {
                    // As in the other paged calls, only dimensionId goes through
                    // GetCurrentTagByKey.
                    FrontCategoryApiService.Instance.GetSpecialRecommendationsList(ResInfoConfig.Instance.GetCurrentTagByKey(request.dimensionId), request.tagId, request.words, request.page, request.size, request.sorts)
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            BusinessEntry<FrontCategoryResItem> item = info;

                            x.OnNext(item);
                            x.OnCompleted();

                        }, error =>
                        {
                            UnityEngine.Debug.Log("GetSpecialRecommendationsList error!!!");
                            x.OnError(error);
                        });
                }
                catch (System.Exception e)
                {
                    x.OnError(e);
                    UnityEngine.Debug.Log("GetSpecialRecommendationsList error!!!" + e.Message);
                }

                return Disposable.Empty;
            });
        }

        /// <summary>
        /// id, category and platform are passed through unchecked, and a service error is logged
        /// and forwarded through OnError.
        /// </summary>
        public IObservable<FrontCategoryResUrl> GetSpecialRecommendationsResourcesUrl(string id,string category,string platform)
        {
            return Observable.Create<FrontCategoryResUrl>(x =>
            {
                try
                {
                    // Emits one FrontCategoryResUrl whose url field holds the link for this id,
                    // category and platform.
                    FrontCategoryApiService.Instance.GetSpecialRecommendationsResourcesUrl(id,category, platform)
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            x.OnNext(info);
                            x.OnCompleted();

                        }, error =>
                        {
                            UnityEngine.Debug.Log("GetSpecialRecommendationsResourcesUrl error!!!");
                            x.OnError(error);
                        });
                }
                catch (System.Exception e)
                {
                    x.OnError(e);
                    UnityEngine.Debug.Log("GetSpecialRecommendationsResourcesUrl error!!!");
                }

                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Takes the same three inputs and gives the same result type as
        /// GetSpecialRecommendationsResourcesUrl, but sends them to the front category endpoint;
        /// id, category and platform are not checked.
        /// </summary>
        public IObservable<FrontCategoryResUrl> GetFrontCategoryResourcesUrl(string id, string category, string platform)
        {
            return Observable.Create<FrontCategoryResUrl>(x =>
            {
                try
                {
                    FrontCategoryApiService.Instance.GetFrontCategoryResourcesUrl(id, category, platform)
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            x.OnNext(info);
                            x.OnCompleted();
                        }, error =>
                        {
                            UnityEngine.Debug.Log("GetFrontCategoryResourcesUrl error!!!");
                            x.OnError(error);
                        });
                }
                catch (System.Exception e)
                {
                    x.OnError(e);
                    UnityEngine.Debug.Log("GetFrontCategoryResourcesUrl error!!!");
                }

                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Fetches the details of one resource by id. resId is not checked, and it appears in both
        /// error logs so that a failing id can be found.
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
                            UnityEngine.Debug.Log("GetFrontCategoryResInfo error!!! id = " + resId);
                            x.OnError(error);

                        });
                }
                catch (System.Exception e)
                {
                    x.OnError(e);
                    UnityEngine.Debug.Log("GetFrontCategoryResInfo error!!! id = " + resId);
                }

                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Special recommendations counterpart of GetFrontCategoryResInfo, with the same
        /// single-item result and the same id logging.
        /// </summary>
        public IObservable<FrontCategoryResItem> GetSpecialRecommendationsResInfo(string resId)
        {
            return Observable.Create<FrontCategoryResItem>(x =>
            {
                try
                {
                    FrontCategoryApiService.Instance.GetSpecialRecommendationsResInfo(resId)
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            x.OnNext(info);
                            x.OnCompleted();

                        }, error =>
                        {
                            UnityEngine.Debug.Log("GetSpecialRecommendationsResInfo error!!! id = " + resId);
                            x.OnError(error);
                           
                        });
                }
                catch (System.Exception e)
                {
                    x.OnError(e);
                    UnityEngine.Debug.Log("GetSpecialRecommendationsResInfo error!!! id = " + resId);
                }

                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Fixed business key "LANBETEC" plus the area from ResInfoConfig. The area is read again
        /// when logging, so the log shows the current value.
        /// </summary>
        public IObservable<List<FrontCategoryTagItem>> GetTagDimensionByArea()
		{
			return Observable.Create<List<FrontCategoryTagItem>>(x =>
			{
				try
				{
                    // ResInfoConfig.GetArea is read when the subscription starts, so a change of
                    // area between creating the observable and subscribing to it is picked up.
                    FrontCategoryApiService.Instance.GetTagDimensionByArea("LANBETEC", ResInfoConfig.Instance.GetArea())
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            List<FrontCategoryTagItem> result = info;
                            // The whole list arrives as one value; an empty list still completes
                            // normally.
                            x.OnNext(result);
                            x.OnCompleted();

                        }, error =>
                        {
                            UnityEngine.Debug.Log("GetTagDimensionByArea error!!! area = " + ResInfoConfig.Instance.GetArea());
                            x.OnError(error);

                        });
                }
                catch (System.Exception e)
                {
                    x.OnError(e);
                    UnityEngine.Debug.Log("GetTagDimensionByArea error!!! area = " + ResInfoConfig.Instance.GetArea());
                }

                return Disposable.Empty;
            });
		}

        /// <summary>
        /// Search form of the paged resource list: it uses the same request fields, null rule and
        /// dimension mapping as GetFrontCategoryList, sent to the search-detail endpoint.
        /// </summary>
        public IObservable<BusinessEntry<FrontCategoryResItem>> GetResSearchDetail(FrontCategoryCopyRequest request)
        {
            if (request == null)
            {
                return null;
            }

            return Observable.Create<BusinessEntry<FrontCategoryResItem>>(x =>
            {
                try
                {
                    FrontCategoryApiService.Instance.GetResSearchDetail(ResInfoConfig.Instance.GetCurrentTagByKey(request.dimensionId), request.tagId, request.words, request.page, request.size, request.sorts)
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            BusinessEntry<FrontCategoryResItem> item = info;

                            x.OnNext(item);
                            x.OnCompleted();

                        }, error =>
                        {
                            UnityEngine.Debug.Log("GetSpecialRecommendationsList error!!!");
                            x.OnError(error);
                        });
                }
                catch (System.Exception e)
                {
                    x.OnError(e);
                    UnityEngine.Debug.Log("GetSpecialRecommendationsList error!!!" + e.Message);
                }

                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Returns the download URL for one resource. It takes the same id, category and platform
        /// as the two resources-url methods but calls its own service endpoint.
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
                            UnityEngine.Debug.Log("GetSpecialRecommendationsResourcesUrl error!!!");
                            x.OnError(error);
                        });
                }
                catch (System.Exception e)
                {
                    x.OnError(e);
                    UnityEngine.Debug.Log("GetSpecialRecommendationsResourcesUrl error!!!");
                }

                return Disposable.Empty;
            });
        }

        /// <summary>
        /// keyword is logged under the label "id". Service errors are logged with their message and
        /// forwarded through OnError.
        /// </summary>
        public IObservable<SandboxWordItem> GetSandboxWord(string keyword)
        {
            return Observable.Create<SandboxWordItem>(x =>
            {
                try
                {
                    // keyword is sent unchanged, and the result carries the corrected phrase and
                    // its id.
                    FrontCategoryApiService.Instance.GetSandboxWord(keyword)
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            x.OnNext(info);
                            x.OnCompleted();

                        }, error =>
                        {
                            UnityEngine.Debug.Log("GetSandboxWord error!!! id = " + keyword);
                            UnityEngine.Debug.Log(error.Message);
                            x.OnError(error);

                        });
                }
                catch (System.Exception e)
                {
                    x.OnError(e);
                    UnityEngine.Debug.Log("GetSandboxWord error!!! id = " + keyword);
                    UnityEngine.Debug.Log("e:" + e.Message);
                }

                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Forwards service errors through OnError, so subscribers can react to a failed request.
        /// </summary>
        public IObservable<List<FrontCategoryResItem>> GetRelationList(string resId, string formatType)
        {
            return Observable.Create<List<FrontCategoryResItem>>(x =>
            {
                try
                {
                    // resId and formatType pass straight to the service, and the related resources
                    // come back together as one list.
                    FrontCategoryApiService.Instance.GetRelationList(resId, formatType)
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            x.OnNext(info);
                            x.OnCompleted();

                        }, error =>
                        {
                            UnityEngine.Debug.Log("GetRelationList error!!! id = " + resId);
                            UnityEngine.Debug.Log(error.Message);
                            x.OnError(error);
                        });
                }
                catch (System.Exception e)
                {
                    x.OnError(e);
                    UnityEngine.Debug.Log("GetRelationList error!!! id = " + resId);
                    UnityEngine.Debug.Log("e:" + e.Message);
                }
                return Disposable.Empty;
            });
        }

    }
}
