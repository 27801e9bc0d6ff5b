/*
 * Chapter client built on ApiRestAdapter. It creates, modifies, deletes and fetches chapters,
 * lists them, and reads pages of chapter detail. Each method passes its typed callback and
 * arguments straight to the inherited SendRequest. Awake sets the static Instance before the base
 * setup, and GetInterfaceType ties the adapter to IChapterApi.
 */
using System;
using Retrofit;

using PririNia.RestClient.Adapter;
using ApiService = PririNia.RestClient.Service.ApiService;
using Newtonsoft.Json.Linq;
using PririNia.CS;
using PririNia.QUANONEXHttpClient;


namespace PririNia.RestClient
{
    public class RestApiServer : ApiRestAdapter, IChapterApi
    {
        public static RestApiServer Instance;

        private void Awake()
        {
            Instance = this;
            base.Awake();
        }

        public void CreateChapter(Callback<ChapterInfo> cb, string id, ChapterCreate chapter)
        {
            SendRequest(cb, id, chapter);
        }

        public void ModifyChapter(Callback<ChapterInfo> cb, string mid, string cid, ChapterInfo chapter)
        {
            SendRequest(cb, mid, cid, chapter);
        }

        public void DeleteChapter(Callback<ChapterDeleteResult> cb, string mid, string cid)
        {
            SendRequest(cb, mid, cid);
        }

        public void GetChapter(Callback<ChapterInfo> cb, string mid, string cid)
        {
            SendRequest(cb, mid, cid);
        }

        public void GetAllChapter(Callback<BaseEntry<ChapterInfo>> cb, string mid, string cid)
        {
            SendRequest(cb,mid, cid);
        }

        public void GetChapterDetail(Callback<BaseEntry<ChapterDetail>> cb, string mid, string cid, int offset, int amount)
        {
            // Offset and amount are ints and are passed through as they are; this method does no
            // range check.
            SendRequest(cb, mid, cid, offset,amount);
        }

        /// <summary>
        /// 代理请求接口
        /// </summary>
        /// <returns></returns>
        protected override Type GetInterfaceType()
        {
            // Ties the adapter to IChapterApi.
            return typeof(IChapterApi);
        }

    }
}
