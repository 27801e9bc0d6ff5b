/*
 * Declares REST calls for favorites. These create, list, rename and delete collect categories, and
 * add, move, check and delete collected resources. Each call returns an observable of the parsed
 * response or of a raw string.
 */
using System;
using HTTPClient.Entity;
using Retrofit.Methods;
using Retrofit.Parameters;
using UniRx;
using UnityEngine;

namespace ResClassify.Api
{
    using UniRx; // IObservable<T> is UniRx's here, not System's (net48 has both)
    public interface ICollectApi
    {
        [Post("/favorite/api/v1.0/book/create_category")]
        IObservable<CollectCategoryItem> CreateCollectCategory(
            [Body] CollectCategoryBody categoryBody);

        [Get("/favorite/api/v1.0/book/all_category")]
        IObservable<BaseEntry<CollectCategoryItem>> GetCategoryList();

        /// <summary>
        /// The category and resource ids go into the query string as category_guid and guid.
        /// </summary>
        [Get("/favorite/api/v1.0/book/resource_exist")]
        IObservable<CheckBookCollectItem> CheckBookCollectStatus(
            [Query("category_guid")] string categoryId, [Query("guid")] string resId);

        /// <summary>
        /// Sends a single body that targets several categories, whereas CollectBook and
        /// BatchCollectBook below post to one category with the same body type.
        /// </summary>
        [Post("/favorite/api/v1.0/book/add_resource_to_multi_category")]
        IObservable<string> MultiCategoryCollectBook([Body] CollectBookMultiBody bookBody);

        [Post("/favorite/api/v1.0/book/add_resource")]
        IObservable<string> CollectBook([Body] CollectBookBody bookBody);
        
        [Post("/favorite/api/v1.0/book/batch_add_resource")]
        IObservable<string> BatchCollectBook([Body] CollectBookBody bookBody);

        /// <summary>
        /// Update and delete both post the category body; the route alone decides which action
        /// runs.
        /// </summary>
        [Post("/favorite/api/v1.0/book/update_category")]
        IObservable<string> UpdateCollectCategory([Body] CollectCategoryBody bookBody);

        [Post("/favorite/api/v1.0/book/delete_category")]
        IObservable<string> DeleteCollectCategory([Body] CollectCategoryBody bookBody);

        [Post("/favorite/api/v1.0/book/batch_delete_resource")]
        IObservable<string> DeleteCollectBook([Body] DelCollectBody bookBody);

        /// <summary>
        /// Paged listing within one category; search_name filters by name, and page and size are
        /// sent as integers.
        /// </summary>
        [Get("/favorite/api/v1.0/book/get_all_resource")]
        IObservable<BaseEntry<CollectBookItem>> GetCollectBookList(
            [Query("category_guid")] string categoryId, [Query("search_name")] string searchName, [Query("page")] int page,
            [Query("size")] int size);

        [Post("/favorite/api/v1.0/book/move_resource")]
        IObservable<string> MoveBookCategory([Body] CollectMoveBookBody bookBody);
        
        /// <summary>
        /// Takes the same parameters as GetCollectBookList but calls a route whose items also carry
        /// category data.
        /// </summary>
        [Get("/favorite/api/v1.0/book/get_all_resource_with_category")]
        IObservable<BaseEntry<CollectBookItem>> GetAllResourceAndCategory(
            [Query("category_guid")] string categoryId, [Query("search_name")] string searchName, [Query("page")] int page,
            [Query("size")] int size);
    }
}
