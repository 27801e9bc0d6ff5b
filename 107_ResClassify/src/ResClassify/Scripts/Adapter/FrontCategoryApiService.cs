/*
 * Exposes the storefront interface as a service on the host object. Each method returns the
 * observable from the base class's SendRequest directly, with the response read as the type
 * argument it names, so nothing here waits for, caches or changes a result. Awake publishes the
 * instance in a static field before calling the base class's Awake, and callers reach the service
 * through that field.
 */
using System.Collections.Generic;
using ResClassify.Api;

namespace ResClassify.Scripts.Adapter
{
    using UniRx; // IObservable<T> is UniRx's here, not System's (net48 has both)

    /// <summary>
    /// The storefront service (IFrontCategoryApi) on the business host: categories, tag dimensions, resource lists,
    /// search, details and download addresses. Each method passes its arguments on in the interface's order.
    /// </summary>
    public class FrontCategoryApiService : ResClassifyBaseService<IFrontCategoryApi>, IFrontCategoryApi
    {
        /// <summary>
        /// Set by the latest Awake and null before any Awake has run; a second service object would
        /// replace the first here.
        /// </summary>
        public static FrontCategoryApiService Instance;

        void Awake()
        {
            Instance = this;
            base.Awake();
        }

        /// <summary>
        /// Nothing is checked here: null or empty ids go straight into the request, and
        /// SendRequest's handling of them decides the outcome.
        /// </summary>
        public IObservable<List<FrontCategoryItem>> GetFrontCategory(string dimensionId, string tagId)
        {
            return SendRequest<List<FrontCategoryItem>>(dimensionId, tagId);
        }

        /// <summary>
        /// Same arguments and result type as GetFrontCategory; within this class the two differ
        /// only in their method name.
        /// </summary>
        public IObservable<List<FrontCategoryItem>> GetFrontCategoryEntire(string dimensionId, string tagId)
        {
            return SendRequest<List<FrontCategoryItem>>(dimensionId, tagId);
        }

        public IObservable<BaseEntry<FrontCategoryResItem>> GetCategoryCopyList(string dimensionId, string tagId, string words, int page, int size, string sorts)
        {
            return SendRequest<BaseEntry<FrontCategoryResItem>>(dimensionId, tagId, words, page, size, sorts);
        }

        /// <summary>
        /// Unlike GetCategoryCopyList, this takes no sorts argument.
        /// </summary>
        public IObservable<BaseEntry<FrontCategoryResItem>> GetCustomResList(string dimensionId, string tagId, string words, int page, int size)
        {
            return SendRequest<BaseEntry<FrontCategoryResItem>>(dimensionId, tagId, words, page, size);
        }

        public IObservable<BaseEntry<FrontCategoryResItem>> GetCategoryList(string dimensionId, string tagId, string words, int page, int size, string sorts, string style)
        {
            return SendRequest<BaseEntry<FrontCategoryResItem>>(dimensionId, tagId, words, page, size, sorts, style);
        }

        /// <summary>
        /// The id goes last, after sorts, as an int like page and size.
        /// </summary>
        public IObservable<BaseEntry<FrontCategoryResItem>> GetCategoryCopyListNew(string dimensionId, string tagId, string words, int page, int size, string sorts, int id)
        {
            return SendRequest<BaseEntry<FrontCategoryResItem>>(dimensionId, tagId, words, page, size, sorts, id);
        }

        public IObservable<List<FrontCategoryTagItem>> GetTagDimensionByArea(string groupCode, string area)
        {
            return SendRequest<List<FrontCategoryTagItem>>(groupCode, area);
        }

        public IObservable<List<FrontCategoryTagItem>> GetTagDimensionByProjectId(string projectId)
        {
            return SendRequest<List<FrontCategoryTagItem>>(projectId);
        }

        public IObservable<FrontCategoryResUrl> GetResDownLoadUrl(string resId, string category, string platform)
        {
            return SendRequest<FrontCategoryResUrl>(resId, category, platform);
        }

        /// <summary>
        /// Same arguments and result type as GetResDownLoadUrl.
        /// </summary>
        public IObservable<FrontCategoryResUrl> GetFrontCategoryResourcesUrl(string resId, string category, string platform)
        {
            return SendRequest<FrontCategoryResUrl>(resId, category, platform);
        }

        public IObservable<FrontCategoryResItem> GetFrontCategoryResInfo(string resId)
        {
            return SendRequest<FrontCategoryResItem>(resId);
        }

        /// <summary>
        /// Same body as GetFrontCategoryResInfo: one resource id in, one item back.
        /// </summary>
        public IObservable<FrontCategoryResItem> GetResDetail(string resId)
        {
            return SendRequest<FrontCategoryResItem>(resId);
        }

        public IObservable<List<FrontCategoryResItem>> GetRelationList(string resId, string formatType)
        {
            return SendRequest<List<FrontCategoryResItem>>(resId, formatType);
        }

        /// <summary>
        /// Same arguments and result type as GetCategoryCopyList.
        /// </summary>
        public IObservable<BaseEntry<FrontCategoryResItem>> GetResSearchDetail(string dimensionId, string tagId, string words, int page, int size, string sorts)
        {
            return SendRequest<BaseEntry<FrontCategoryResItem>>(dimensionId, tagId, words, page, size, sorts);
        }

        /// <summary>
        /// Marked obsolete, so calls compile with a warning; it still sends its request as the
        /// other methods do.
        /// </summary>
        [System.Obsolete]
        public IObservable<BaseEntry<FrontCategoryResItem>> GetPersonalCategoryList(string creatorId, string projectId, int page, int size)
        {
            return SendRequest<BaseEntry<FrontCategoryResItem>>(creatorId, projectId, page, size);
        }
    }
}
