/*
 * Declares the lobby's HTTP endpoints as Retrofit-style interface methods. Each attribute pairs a
 * call with an HTTP verb and a relative path. Query parameters become named query-string values,
 * and Body parameters carry a request object. Every call returns a UniRx IObservable, so results
 * and errors reach callers through observer callbacks rather than return values. Routes are
 * grouped by path segment. Product, personal and base each have their own detail and list calls,
 * and personal and base each have a create/update pair. The review, stat and search segments hold
 * one call each.
 */
using System.Collections.Generic;
using Retrofit.Methods;
using Retrofit.Parameters;
using UniRx;

namespace ResClassify.Api
{
    public interface IGameLobbyApi
    {
        /// <summary>
        /// Paged search: page and size pick the slice and sorts orders it. The tenantId argument is
        /// sent under the query name tenant. Results come wrapped in BaseEntry like the other
        /// FrontCategoryResItem lists.
        /// </summary>
        [Get("/v0.1/api/product/product/actions/search_app")]
        IObservable<BaseEntry<FrontCategoryResItem>> GetLobbyList([Query("word")] string word, [Query("page")] int page, [Query("size")] int size, [Query("sorts")] string sorts, [Query("type")] string type, [Query("tenant")] string tenantId);

        [Get("/v0.1/api/product/product/actions/get_app_detail")]
        IObservable<LobbyDetailItem> GetResDetails([Query("app_id")] string appId);

        /// <summary>
        /// Collect and cancel-collect post the same CollectBody shape to different actions, so one
        /// body object can serve both.
        /// </summary>
        [Post("/v0.1/api/product/product/actions/collect_app")]
        IObservable<string> CollectById([Body] CollectBody collectBody);

        [Post("/v0.1/api/product/product/actions/cancel_collect_app")]
        IObservable<string> CancelCollectById([Body] CollectBody collectBody);

        [Get("/v0.1/api/product/product/actions/get_app_score_info")]
        IObservable<LobbyScoreItem> GetResScore([Query("app_id")] string appId);

        /// <summary>
        /// Unlike the score reads, which go to the product segment, writing a score posts to the
        /// review segment.
        /// </summary>
        [Post("/v0.1/api/review/review/actions/set_app_score")]
        IObservable<string> SetAppScore([Body] SetScoreBody setScoreBody);

        [Get("/v0.1/api/product/product/actions/get_user_score_info")]
        IObservable<LobbyUserScoreItem> GetPlayerScore([Query("app_id")] string appId, [Query("version")] string version);

        /// <summary>
        /// AddOnlineCount and AddPlayRecord both post a LobbyBody, to the stat and product segments
        /// respectively.
        /// </summary>
        [Post("/v0.1/api/product/stat/actions/add_online")]
        IObservable<string> AddOnlineCount([Body] LobbyBody lobbyBody);

        [Get("/v0.1/api/product/product/actions/get_online_count")]
        IObservable<LobbyOnlineCount> GetOnlineCount([Query("app_id")] string appId);

        [Get("/v0.1/api/product/product/actions/get_introduction_list")]
        IObservable<List<LobbyUpdateItem>> GetHistoryList([Query("app_id")] string appId);

        [Get("/v0.1/api/product/product/actions/get_collect_app_list")]
        IObservable<BaseEntry<LobbyItem>> GetCollectList([Query("page")] int page, [Query("size")] int size);

        [Get("/v0.1/api/product/product/actions/get_play_record")]
        IObservable<BaseEntry<FrontCategoryResItem>> GetPlayerRecordList();

        [Get("/v0.1/api/product/product/actions/get_recommand_app_list")]
        IObservable<LobbyRecommandEntry> GetRecommandList([Query("app_id")] string appId);

        [Get("/v0.1/api/product/personal/actions/get_app_detail")]
        IObservable<LobbyDetailItem> GetPersonalDetail([Query("app_id")] string appId);

        [Get("/v0.1/api/product/base/actions/get_app_list")]
        IObservable<BaseEntry<FrontCategoryResItem>> GetTemplateList([Query("page")] int page, [Query("size")] int size, [Query("sorts")] string sorts);

        [Delete("/v0.1/api/product/personal/actions/delete_app")]
        IObservable<string> DelPersonalApp([Query("app_id")] string appId);

        [Post("/v0.1/api/product/product/actions/soldout_app")]
        IObservable<string> UnshelveApp([Body] UnshelveBody unshelveBody);

        [Post("/v0.1/api/product/product/actions/rename_app")]
        IObservable<string> RenameApp([Body] LobbyRenameBody lobbyRename);

        /// <summary>
        /// Calls the same get_play_record route as GetPlayerRecordList but declares a string result
        /// rather than BaseEntry&lt;FrontCategoryResItem&gt;.
        /// </summary>
        [Get("/v0.1/api/product/product/actions/get_play_record")]
        IObservable<string> RecordProduct();

        /// <summary>
        /// The parameter accesseType is sent as access_type, alongside app_id and version.
        /// </summary>
        [Get("/v0.1/api/product/product/actions/get_app_res_info")]
        IObservable<LobbyResItem> GetAppResInfo([Query("app_id")] string appId, [Query("version")] string version, [Query("access_type")] int accesseType);

        [Get("/v0.1/api/search/search/actions/get_app_by_heat")]
        IObservable<BaseEntry<FrontCategoryResItem>> GetHeatList([Query("count")] int count);

        [Get("/v0.1/api/product/product/actions/check_name_duplicate")]
        IObservable<LobbyNameRepeatItem> CheckNameRepetition([Query("app_id")] string appId, [Query("release_mode")] int releaseMode, [Query("app_name")] string appName);

        /// <summary>
        /// Among the three detail calls, only this base-segment one also sends a version.
        /// </summary>
        [Get("/v0.1/api/product/base/actions/get_app_detail")]
        IObservable<LobbyDetailItem> GetTempDetails([Query("app_id")]string appId, [Query("version")] string version);

        [Get("/v0.1/api/product/personal/actions/get_app_list")]
        IObservable<BaseEntry<FrontCategoryResItem>> GetPersonalList([Query("page")] int page, [Query("size")] int size, [Query("sorts")] string sorts, [Query("status")] int status);

        [Get("/v0.1/api/product/product/actions/get_expprotocol_temp")]
        IObservable<LobbyExpTempEntry> GetExpTemp();

        /// <summary>
        /// UpdatePersonalApp, CreatePersonalApp, CreateTempApp, UpdateTempApp and ReleaseApp all
        /// send LobbyUpdateProductBody and return LobbyReleaseAppItem. Only the route's segment and
        /// action tell them apart.
        /// </summary>
        [Post("/v0.1/api/product/personal/actions/update_app")]
        IObservable<LobbyReleaseAppItem> UpdatePersonalApp([Body] LobbyUpdateProductBody lobbyUpdateProductBody);

        [Post("/v0.1/api/product/personal/actions/create_app")]
        IObservable<LobbyReleaseAppItem> CreatePersonalApp([Body] LobbyUpdateProductBody lobbyUpdateProductBody);

        [Post("/v0.1/api/product/base/actions/create_app")]
        IObservable<LobbyReleaseAppItem> CreateTempApp([Body] LobbyUpdateProductBody lobbyUpdateProductBody);

        [Post("/v0.1/api/product/base/actions/update_app")]
        IObservable<LobbyReleaseAppItem> UpdateTempApp([Body] LobbyUpdateProductBody lobbyUpdateProductBody);

        [Post("/v0.1/api/product/product/actions/release_app")]
        IObservable<LobbyReleaseAppItem> ReleaseApp([Body] LobbyUpdateProductBody lobbyUpdateProductBody);

        [Get("/v0.1/api/product/product/actions/get_countdown")]
        IObservable<LobbyCountDownItem> GetCountDown();

        [Post("/v0.1/api/product/product/actions/add_play_record")]
        IObservable<string> AddPlayRecord([Body] LobbyBody lobbyBody);

        /// <summary>
        /// The three _v1 calls each take their own body type instead of the shared
        /// LobbyUpdateProductBody. Release goes to the product segment, while create and update go
        /// to the personal segment.
        /// </summary>
        [Post("/v0.1/api/product/product/actions/release_app_v1")]
        IObservable<LobbyReleaseAppItem> RleaseAppV1([Body] LobbyReleaseBody lobbyBody);

        [Post("/v0.1/api/product/personal/actions/create_app_v1")]
        IObservable<LobbyReleaseAppItem> CreateAppV1([Body] LobbyCreateBody lobbyBody);

        [Post("/v0.1/api/product/personal/actions/update_app_v1")]
        IObservable<LobbyReleaseAppItem> UpdateAppV1([Body] LobbyUpdateBody lobbyBody);

    }
}
