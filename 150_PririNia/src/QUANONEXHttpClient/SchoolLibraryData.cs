/*
 * Wraps the school library service calls in UniRx observables that each emit the service's result
 * once and then complete; only the organization list is filtered. Every method builds its
 * observable with Observable.Create, so no request is made until someone subscribes, and each new
 * subscription makes a new request. The inner call is subscribed on the thread pool, its value or
 * error is forwarded, and errors are logged through Debug.Log. Two methods check their argument up
 * front and return null rather than an observable. SchoolLibrarySearchRequest is the
 * chained-setter filter whose fields GetSchoolLibraryResList passes to the service, turning page
 * and size into strings.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using UniRx;
using UnityEngine;
using PririNia.QUANONEXHttpClient.Catagory;
using PririNia.RestClient.Service;

namespace PririNia.QUANONEXHttpClient
{
    using UniRx; // IObservable<T> is UniRx's here, not System's (net48 has both)
    /// <summary>
    /// 描述：校本库数据中心
    /// </summary>
    public class SchoolLibraryData : ISingleton<SchoolLibraryData>
    {
        /// <summary>
        /// 获取用户绑定的组织集合
        /// </summary>
        /// <returns></returns>
        public IObservable<List<OrganizationItem>> GetUserSchoolLibraryList()
        {
            return Observable.Create<List<OrganizationItem>>(x =>
            {
                try
                {
                    // SubscribeOn moves only the act of subscribing onto a thread pool thread. The
                    // thread that delivers the result depends on the service observable, so a
                    // caller that touches Unity objects may need to observe on the main thread.
                    SchoolLibraryApiService.Instance.GetUserOrganizationList()
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            // Only items whose org_type equals "NORMAL" are kept: from three items
                            // of which two have org_type "NORMAL", a list of two is emitted. If
                            // none match, an empty list is still emitted rather than an error.
                            List<OrganizationItem> organizations = info.FindAll(o => o.org_type.Equals("NORMAL"));
                            x.OnNext(organizations);
                            // Completing right after the single OnNext makes each subscription
                            // yield exactly one value or one error.
                            x.OnCompleted();
                        }, error =>
                        {
                            Debug.Log("GetUserSchoolLibraryList error!!!");
                            x.OnError(error);
                        });
                }
                catch (Exception ex)
                {
                    x.OnError(ex);
                    Debug.Log("GetUserSchoolLibraryList error!!!" + ex.Message);
                }

                // Returning Disposable.Empty means disposing the outer subscription does not
                // unsubscribe from the inner service call, which keeps running until it emits or
                // fails.
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// 获取学校资源分类
        /// </summary>
        /// <returns></returns>
        public IObservable<List<SchoolLibraryCategoriesItem>> GetSchoolLibraryCategories(string parentPath)
        {
            return Observable.Create<List<SchoolLibraryCategoriesItem>>(x =>
            {
                try
                {
                    SchoolLibraryApiService.Instance.GetSchoolLibraryCategories(parentPath)
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            // Unlike the organization list, the categories are passed on
                            // unchanged, empty or not.
                            List<SchoolLibraryCategoriesItem> organizations = info;
                            x.OnNext(organizations);
                            x.OnCompleted();
                        }, error =>
                        {
                            Debug.Log("GetSchoolLibraryCategories error!!!");
                            x.OnError(error);
                        });
                }
                catch (Exception ex)
                {
                    x.OnError(ex);
                    Debug.Log("GetSchoolLibraryCategories error!!!" + ex.Message);
                }

                return Disposable.Empty;
            });
        }

        /// <summary>
        /// 获取用户学校信息
        /// </summary>
        /// <returns></returns>
        public IObservable<SchoolItem> GetUserSchool(string userId)
        {
            // The check runs when GetUserSchool is called, not on subscribe. For a null or empty
            // userId the caller gets null, and calling Subscribe on it throws
            // NullReferenceException.
            if (string.IsNullOrEmpty(userId))
            {
                return null;
            }
            return Observable.Create<SchoolItem>(x =>
            {
                try
                {
                    SchoolLibraryApiService.Instance.GetUserSchool(userId)
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            x.OnNext(info);
                            x.OnCompleted();
                        }, error =>
                        {
                            Debug.Log("SchoolItem error!!!");
                            x.OnError(error);
                        });
                }
                catch (Exception e)
                {
                    x.OnError(e);
                    Debug.Log("SchoolItem error!!!");
                }

                return Disposable.Empty;
            });
        }

        /// <summary>
        /// 获取学校资源列表
        /// </summary>
        /// <param name="fliter"></param>
        /// <returns></returns>
        public IObservable<BusinessEntry<FrontCategoryResItem>> GetSchoolLibraryResList(SchoolLibrarySearchRequest fliter)
        {
            // As in GetUserSchool, a null filter yields null instead of an observable, decided at
            // call time rather than on subscribe.
            if (fliter == null)
            {
                return null;
            }
            return Observable.Create<BusinessEntry<FrontCategoryResItem>>(x =>
            {
                try
                {
                    // Arguments go in the order schoolId, type, page, size, words, patternPath,
                    // which differs from the property order. The ints become strings, so page 2
                    // with size 20 is passed as "2" and "20", while null strings are passed as
                    // null.
                    SchoolLibraryApiService.Instance.GetSchoolLibraryResList(fliter.schoolId, fliter.type, fliter.page.ToString(), fliter.size.ToString(), fliter.words, fliter.patternPath)
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            BusinessEntry<FrontCategoryResItem> businessEntry = info;
                            x.OnNext(businessEntry);
                            x.OnCompleted();
                        }, error =>
                        {
                            Debug.Log("GetSchoolLibraryResList error!!!");
                            x.OnError(error);
                        });
                }
                catch (Exception ex)
                {
                    x.OnError(ex);
                    Debug.Log("GetSchoolLibraryResList error!!!" + ex.Message);
                }

                return Disposable.Empty;
            });
        }
    }

    /// <summary>
    /// 学校资源库搜索条件
    /// </summary>
    [Serializable]
    public class SchoolLibrarySearchRequest
    {
        /// <summary>
        /// Unset string fields stay null and unset page and size stay 0, and
        /// GetSchoolLibraryResList forwards all of them as they are.
        /// </summary>
        public string schoolId { get; set; }    //学校ID
        public string type { get; set; }    //类型（ALL:全部,MY:我的.SHARE:共享）
        public string words { get; set; }	//关键字
        public int page { get; set; }    //页数
        public int size { get; set; }    //条数
        public string patternPath { get; set; }    //资源类型（classroom:课程,consult:资讯,document:文档,interaction:互动,display:板报,athletic:短视频）

        /// <summary>
        /// 设置学校ID
        /// </summary>
        /// <param name="schoolId"></param>
        /// <returns></returns>
        public SchoolLibrarySearchRequest SetSchoolId(string schoolId)
        {
            // Each setter returns this, so a filter can be built as new
            // SchoolLibrarySearchRequest().SetSchoolId(id).SetPage(0).SetSize(20) and then passed
            // to GetSchoolLibraryResList.
            this.schoolId = schoolId;
            return this;
        }
        /// <summary>
        /// 设置类型（ALL:全部,MY:我的.SHARE:共享）
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public SchoolLibrarySearchRequest SetType(string type)
        {
            this.type = type;
            return this;
        }
        /// <summary>
        /// 设置关键字
        /// </summary>
        /// <param name="words"></param>
        /// <returns></returns>
        public SchoolLibrarySearchRequest SetWords(string words)
        {
            this.words = words;
            return this;
        }
        /// <summary>
        /// 设置页数
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        public SchoolLibrarySearchRequest SetPage(int page)
        {
            this.page = page;
            return this;
        }
        /// <summary>
        /// 设置条数
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public SchoolLibrarySearchRequest SetSize(int size)
        {
            this.size = size;
            return this;
        }
        /// <summary>
        /// 设置资源类型（classroom:课程,consult:资讯,document:文档,interaction:互动,display:板报,athletic:短视频）
        /// </summary>
        /// <param name="patternPath"></param>
        /// <returns></returns>
        public SchoolLibrarySearchRequest SetPatternPath(string patternPath)
        {
            this.patternPath = patternPath;
            return this;
        }
    }
}
