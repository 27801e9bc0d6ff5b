/*
 * Answers the IFrontCategory queries from local caches (FrontCategoryCache and ResInfoConfig)
 * rather than any remote source. Each query is wrapped in Observable.Create, so the lookup runs
 * again on every subscription. On success it emits exactly one value, then completes. Any
 * exception is passed to OnError instead, and most handlers log it first. Null filters are
 * rejected before an observable is built. Callers reach the class through the lazily created
 * static Instance.
 */
namespace ResClassify
{
    using ResCache;
    using System;
    using System.Collections.Generic;
    using UniRx;
    using UnityEngine;

    public class ResClassifyLocalData : IFrontCategory
    {
        /// <summary>
        /// Backing field for Instance, created on the first read of that property.
        /// </summary>
        private static ResClassifyLocalData instance = null;

        /// <summary>
        /// An empty or null resId is looked up as the empty string. A lookup miss emits a fresh
        /// default FrontCategoryResItem after logging an error, so subscribers never receive null
        /// from a miss. Only cache exceptions reach OnError.
        /// </summary>
        public UniRx.IObservable<FrontCategoryResItem> GetFrontCategoryResInfo(string resId)
        {
            return Observable.Create<FrontCategoryResItem>(x => {
                FrontCategoryResItem quoteResource;
                try
                {
                    if (string.IsNullOrEmpty(resId))
                    {
                        resId = string.Empty;
                    }
                    quoteResource = ResCache.FrontCategoryCache.Instance.GetResourceByResId(resId);
                    if (quoteResource == null)
                    {
                        quoteResource = new FrontCategoryResItem();
                        Debug.LogErrorFormat("FrontCategoryResItem GetFrontCategoryResInfo is null id {0}", new object[] { resId });
                    }
                    x.OnNext(quoteResource);
                    x.OnCompleted();
                }
                catch (Exception exception)
                {
                    Debug.LogErrorFormat("FrontCategoryLocalData GetFrontCategoryResInfo error:{0}", new object[] { exception.Message });
                    x.OnError(exception);
                }
                // Every signal has already been sent by this point, so there is nothing left for
                // the subscription to cancel.
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// A null filter returns a null observable, not an erroring one, so callers must check the
        /// result before subscribing.
        /// </summary>
        public UniRx.IObservable<List<FrontCategoryItem>> GetFrontCategory(FrontCategoryFliter fliter)
        {
            if (fliter == null)
            {
                Debug.LogError("FrontCategoryFliter == null!!!");
                return null;
            }
            return Observable.Create<List<FrontCategoryItem>>(x => {
                try
                {
                    List<FrontCategoryItem> tagbyDimension = null;
                    if (fliter != null)
                    {
                        // The tag key for the dimension is read from ResInfoConfig before the
                        // branch, even though only the tag-id branch uses it.
                        string currentTagByKey = ResInfoConfig.Instance.GetCurrentTagByKey(fliter.dimensionId);
                        if (string.IsNullOrEmpty(fliter.tagId))
                        {
                            // Writes the empty string back into the caller's filter object. It
                            // then lists every tag of the dimension, keyed by dimensionId itself.
                            fliter.tagId = "";
                            tagbyDimension = ResCache.FrontCategoryCache.Instance.GetTagbyDimension(fliter.dimensionId);
                        }
                        else
                        {
                            tagbyDimension = ResCache.FrontCategoryCache.Instance.GetTagByDimensionAndTagId(currentTagByKey, fliter.tagId);
                        }
                    }
                    // A cache miss becomes an empty list, so OnNext never carries null here.
                    if (tagbyDimension == null)
                    {
                        tagbyDimension = new List<FrontCategoryItem>();
                    }
                    x.OnNext(tagbyDimension);
                    x.OnCompleted();
                }
                catch (Exception exception)
                {
                    Debug.LogErrorFormat("FrontCategoryLocalMgr GetSpecialRecommendations error:{0}", new object[] { exception.Message });
                    x.OnError(exception);
                }
                return Disposable.Empty;
            });
        }

        public UniRx.IObservable<List<FrontCategoryTagItem>> GetTagDimensionByArea()
        {
            // Emits a null list, then completes, so subscribers must handle a null value rather
            // than an empty one.
            return Observable.Create<List<FrontCategoryTagItem>>(delegate (UniRx.IObserver<List<FrontCategoryTagItem>> x)
            {
                try
                {
                    x.OnNext(null);
                    x.OnCompleted();
                }
                catch (Exception exception)
                {
                    x.OnError(exception);
                }
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Searches by keyword when words is non-empty, otherwise by tagId alone. The result is cut
        /// into the 1-based page given by page and size. An empty page is still emitted alongside
        /// the total.
        /// </summary>
        public UniRx.IObservable<BaseEntry<FrontCategoryResItem>> GetFrontCategoryList(FrontCategoryResFliter fliter)
        {
            if (fliter == null)
            {
                Debug.LogError("FrontCategoryResFliter == null!!!");
                return null;
            }
            return Observable.Create<BaseEntry<FrontCategoryResItem>>(delegate (UniRx.IObserver<BaseEntry<FrontCategoryResItem>> x)
            {
                BaseEntry<FrontCategoryResItem> entry;
                try
                {
                    List<FrontCategoryResItem> resListbyTag = null;
                    List<FrontCategoryResItem> pageItems = null;
                    if (fliter != null)
                    {
                        if (!string.IsNullOrEmpty(fliter.words))
                        {
                            resListbyTag = ResCache.FrontCategoryCache.Instance.GetResListByKeyWord(fliter.dimensionId, fliter.tagId, fliter.words);
                        }
                        else
                        {
                            resListbyTag = ResCache.FrontCategoryCache.Instance.GetResListbyTag(fliter.tagId);
                        }
                        if ((resListbyTag != null) && (resListbyTag.Count > 0))
                        {
                            // Worked example with 23 matches and size 10: pageCount = 22/10 + 1 =
                            // 3. Page 3 gives index 20 and count 23 - 20 = 3. Page 2 gives index
                            // 10 and count 10. Page 4 gives index 30, which fails the bounds check
                            // below and leaves the page empty. A size of 0 throws
                            // DivideByZeroException here, which reaches OnError.
                            int pageCount = ((resListbyTag.Count - 1) / fliter.size) + 1;
                            int index = (fliter.page - 1) * fliter.size;
                            int count = fliter.size;
                            if (fliter.page == pageCount)
                            {
                                count = resListbyTag.Count - ((fliter.page - 1) * fliter.size);
                            }
                            // A page number below 1 gives a negative index that passes this check.
                            // GetRange then throws, and that exception is sent to OnError.
                            if ((index < resListbyTag.Count) && ((index + count) <= resListbyTag.Count))
                            {
                                pageItems = resListbyTag.GetRange(index, count);
                            }
                        }
                    }
                    if (resListbyTag == null)
                    {
                        resListbyTag = new List<FrontCategoryResItem>();
                    }
                    if (pageItems == null)
                    {
                        pageItems = new List<FrontCategoryResItem>();
                    }
                    entry = new BaseEntry<FrontCategoryResItem>();
                    entry.items = pageItems;
                    // The total is the full match count before paging, so callers can work out the
                    // page count themselves.
                    entry.total = resListbyTag.Count;
                    x.OnNext(entry);
                    x.OnCompleted();
                }
                catch (Exception exception)
                {
                    x.OnError(exception);
                }
                return Disposable.Empty;
            });
        }

        public UniRx.IObservable<List<FrontCategoryTagItem>> GetTagDimensionByProject()
        {
            // Offline, no project has tag dimensions either: the same empty answer as by area.
            return GetTagDimensionByArea();
        }

        /// <summary>
        /// Creates the single instance on first access. Later reads return the same object.
        /// </summary>
        public static ResClassifyLocalData Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ResClassifyLocalData();
                }
                return instance;
            }
        }
    }
}
