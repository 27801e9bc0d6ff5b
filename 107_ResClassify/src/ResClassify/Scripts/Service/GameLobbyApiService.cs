/*
 * Wraps the game-lobby app endpoints as observables: listing, details, favourites, scores,
 * history, publishing and online counts. Requests go to the lobby host, not the main server host.
 * Awake registers the static Instance, runs the base setup and then points baseUrl at
 * ResInfoConfig's lobby host. Each endpoint passes its arguments in declaration order to
 * SendRequest and casts the result with as, so a mismatched element type gives null instead of an
 * exception. Several methods pass arguments of identical shape, so the method called is all that
 * tells them apart.
 */
using LitJson;
using ResClassify.Adapter;
using ResClassify.Api;
using Retrofit.HttpRestService;
using Retrofit.Parameters;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Retrofit.Converter;

namespace ResClassify.Scripts.Service
{
    public class GameLobbyApiService : ResClassifyBaseService<IGameLobbyApi>, IGameLobbyApi
    {
        public static GameLobbyApiService Instance;
        private Converter convert;

        private void Awake()
        {
            // Assigned before base.Awake, so Instance already points here while the base setup
            // runs.
            Instance = this;
            base.Awake();
            // Runs after the base setup, so the lobby host is the base URL this service ends up
            // with. ResInfoConfig.Instance must exist by now, or this line throws.
            SetBaseUrl();
        }

        protected override void SetBaseUrl()
        {
            // Uses the lobby host, not GetServerHost as the copy-map service does.
            this.baseUrl = ResInfoConfig.Instance.GetLobbyHost();
            this.convert = new DefalutConvert();
        }

        //获取应用列表
        public IObservable<BaseEntry<FrontCategoryResItem>> GetLobbyList([Query("word")] string word, [Query("page")] int page, [Query("size")] int size, [Query("sorts")] string sorts, [Query("type")] string type,string tenantId)
        {
            // tenantId is passed last and has no parameter attribute, unlike the other five
            // arguments.
            return SendRequest(word, page, size, sorts, type,tenantId) as IObservable<BaseEntry<FrontCategoryResItem>>;
        }

        //获取应用详情
        public IObservable<LobbyDetailItem> GetResDetails([Query("app_id")] string appId)
        {
            return SendRequest(appId) as IObservable<LobbyDetailItem>;
        }

        //应用收藏
        public IObservable<string> CollectById([Body]CollectBody collectBody)
        {
            return SendRequest(collectBody) as IObservable<string>;
        }

        //应用取消收藏
        public IObservable<string> CancelCollectById([Body]CollectBody collectBody)
        {
            // Same argument as CollectById; because the body type is shared, only the method
            // called differs.
            return SendRequest(collectBody) as IObservable<string>;
        }


        //获取应用评分信息
        public IObservable<LobbyScoreItem> GetResScore(string appId)
        {
            // appId has no parameter attribute here, while GetResDetails marks its appId as a
            // query value.
            return SendRequest(appId) as IObservable<LobbyScoreItem>;
        }

        //设置应用评分
        public IObservable<string> SetAppScore([Body] SetScoreBody setScoreBody)
        {
            return SendRequest(setScoreBody) as IObservable<string>;
        }

        //获取用户评分等级
        public IObservable<LobbyUserScoreItem> GetPlayerScore([Query("app_id")] string appId, [Query("version")] string version)
        {
            return SendRequest(appId, version) as IObservable<LobbyUserScoreItem>;
        }

        //应用历史版本号
        public IObservable<List<LobbyUpdateItem>> GetHistoryList([Query("app_id")] string appId)
        {
            return SendRequest(appId) as IObservable<List<LobbyUpdateItem>>;
        }

        //获取收藏列表
        public IObservable<BaseEntry<LobbyItem>> GetCollectList([Query("page")] int page, [Query("size")] int size)
        {
            // Paging is passed as ints here, while the copy-map list passes strings.
            return SendRequest( page, size) as IObservable<BaseEntry<LobbyItem>>;
        }

        //获取历史列表
        public IObservable<BaseEntry<FrontCategoryResItem>> GetPlayerRecordList()
        {
            // No paging arguments are sent with this call.
            return SendRequest() as IObservable<BaseEntry<FrontCategoryResItem>>;
        }

        //应用相关推荐
        public IObservable<LobbyRecommandEntry> GetRecommandList([Path("app_id")] string appId)
        {
            return SendRequest(appId) as IObservable<LobbyRecommandEntry>;
        }

        //应用发布详情
        public IObservable<LobbyDetailItem> GetPersonalDetail([Query("app_id")] string appId)
        {
            return SendRequest(appId) as IObservable<LobbyDetailItem>;
        }

        //模板应用发布列表
        public IObservable<BaseEntry<FrontCategoryResItem>> GetTemplateList([Query("page")] int page, [Query("size")] int size, [Query("sorts")] string sorts)
        {
            return SendRequest(page, size, sorts) as IObservable<BaseEntry<FrontCategoryResItem>>;
        }

        //我发布列表
        public IObservable<BaseEntry<FrontCategoryResItem>> GetPersonalList([Query("page")] int page,[Query("size")] int size, [Query("sorts")] string sorts, [Query("status")] int status)
        {
            // status is a plain int; nothing here limits which values are sent.
            return SendRequest(page, size, sorts, status) as IObservable<BaseEntry<FrontCategoryResItem>>;
        }

        //个人应用删除
        public IObservable<string> DelPersonalApp([Query("app_id")] string appId)
        {
            return SendRequest(appId) as IObservable<string>;
        }

        //个人应用下架
        public IObservable<string> UnshelveApp([Body]UnshelveBody unshelveBody)
        {
            return SendRequest(unshelveBody) as IObservable<string>;
        }

        //个人应用改名
        public IObservable<string> RenameApp([Body]LobbyRenameBody lobbyRename)
        {
            return SendRequest( lobbyRename) as IObservable<string>;
        }

        public IObservable<string> RecordProduct()
        {
            return SendRequest() as IObservable<string>;
        }

        /// <summary>
        /// 获取上传地址 用于上传文件
        /// </summary>
        public IObservable<LobbyResItem> GetAppResInfo([Query("app_id")] string appId, [Query("version")] string version, [Query("access_type")] int accesseType)
        {
            // All three values go into the query string, with the access type sent as an int
            // rather than a string.
            return SendRequest(appId, version, accesseType) as IObservable<LobbyResItem>;
        }

        /// <summary>
        /// 获取热度榜
        /// </summary>
        public IObservable<BaseEntry<FrontCategoryResItem>> GetHeatList([Query("count")] int count)
        {
            // count is the only argument, and the result uses the same paged entry type as the
            // other lists.
            return SendRequest( count) as IObservable<BaseEntry<FrontCategoryResItem>>;
        }

        public IObservable<LobbyNameRepeatItem> CheckNameRepetition([Query("app_id")] string appId, [Query("release_mode")] int releaseMode, string appName)
        {
            // appName has no parameter attribute and comes after the two query values.
            return SendRequest(appId, releaseMode, appName) as IObservable<LobbyNameRepeatItem>;
        }

        //获取模板应用详情
        public IObservable<LobbyDetailItem> GetTempDetails([Query("app_id")]string appId, [Query("version")]string version)
        {
            return SendRequest(appId, version) as IObservable<LobbyDetailItem>;
        }

        public IObservable<LobbyExpTempEntry> GetExpTemp()
        {
            // Takes no arguments; LobbyExpTempEntry is returned by this call alone.
            return SendRequest() as IObservable<LobbyExpTempEntry>;
        }

             public IObservable<LobbyReleaseAppItem> UpdatePersonalApp([Body]LobbyUpdateProductBody lobbyUpdateProductBody)
        {
            // This method and the next four publishing calls all take the same
            // LobbyUpdateProductBody and return LobbyReleaseAppItem. Nothing in the argument list
            // tells them apart, so the caller must pick the right method.
            return SendRequest(lobbyUpdateProductBody) as IObservable<LobbyReleaseAppItem>;
        }

             public IObservable<LobbyReleaseAppItem> CreatePersonalApp([Body]LobbyUpdateProductBody lobbyUpdateProductBody)
        {
            return SendRequest(lobbyUpdateProductBody) as IObservable<LobbyReleaseAppItem>;
        }

             public IObservable<LobbyReleaseAppItem> CreateTempApp([Body]LobbyUpdateProductBody lobbyUpdateProductBody)
        {
            return SendRequest(lobbyUpdateProductBody) as IObservable<LobbyReleaseAppItem>;
        }

             public IObservable<LobbyReleaseAppItem> UpdateTempApp([Body]LobbyUpdateProductBody lobbyUpdateProductBody)
        {
            return SendRequest(lobbyUpdateProductBody) as IObservable<LobbyReleaseAppItem>;
        }

             public IObservable<LobbyReleaseAppItem> ReleaseApp([Body]LobbyUpdateProductBody lobbyUpdateProductBody)
        {
            return SendRequest(lobbyUpdateProductBody) as IObservable<LobbyReleaseAppItem>;
        }
          public IObservable<LobbyCountDownItem> GetCountDown()
        {
            return SendRequest() as IObservable<LobbyCountDownItem>;
        }

             public IObservable<string> AddOnlineCount([Body]LobbyBody lobbyBody)
        {
            // AddOnlineCount and AddPlayRecord take the same LobbyBody, so a caller that reports
            // both sends two separate requests.
            return SendRequest(lobbyBody) as IObservable<string>;
        }

             public IObservable<string> AddPlayRecord([Body]LobbyBody lobbyBody)
        {
            return SendRequest(lobbyBody) as IObservable<string>;
        }

             public IObservable<LobbyOnlineCount> GetOnlineCount([Query("app_id")]string appId)
        {
            // Reads back the count for one app, with the app id sent as a query value.
            return SendRequest(appId) as IObservable<LobbyOnlineCount>;
        }

		public IObservable<LobbyReleaseAppItem> RleaseAppV1([Body]LobbyReleaseBody lobbyBody)
		{
			// The V1 release, create and update calls each have their own body type, unlike
			// ReleaseApp and its neighbours, which share LobbyUpdateProductBody.
			return SendRequest(lobbyBody) as IObservable<LobbyReleaseAppItem>;
		}

		public IObservable<LobbyReleaseAppItem> CreateAppV1([Body]LobbyCreateBody lobbyBody)
		{
			return SendRequest(lobbyBody) as IObservable<LobbyReleaseAppItem>;
		}

		public IObservable<LobbyReleaseAppItem> UpdateAppV1([Body]LobbyUpdateBody lobbyBody)
		{
			return SendRequest(lobbyBody) as IObservable<LobbyReleaseAppItem>;
		}
	}
}
