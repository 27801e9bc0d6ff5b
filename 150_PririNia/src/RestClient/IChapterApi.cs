/*
 * Chapter endpoints under a user space. Every route takes the space id as mid, and all of them
 * except creation also take a chapter id cid. Create posts a ChapterCreate, modify puts a
 * ChapterInfo and delete returns a ChapterDeleteResult. The reads return a ChapterInfo or
 * BaseEntry lists through callbacks.
 */
using PririNia.QUANONEXHttpClient;
using PririNia.QUANONEXHttpClient.Bean;
using Retrofit;
using Retrofit.Methods;
using Retrofit.Parameters;
using PririNia.CS;

namespace PririNia.RestClient
{
    /// <summary>
    /// GetChapterDetail queries assets rather than the chapter route. Here mid and cid go into the
    /// coverage and relation filters, and offset and amount form the limit pair, so offset 0 with
    /// amount 20 requests limit=(0,20). The words value is left empty and include is fixed to
    /// LC,TI,CG,CR.
    /// </summary>
    public interface IChapterApi
    {
        /**
         * 创建章分类
         */
        [PostAttribute("/v0.6/userspace/{mid}/chapters")]
        void CreateChapter(Callback<ChapterInfo> cb, [PathAttribute("mid")] string id, [BodyAttribute] ChapterCreate chapter);

        /**
         * 修改章分类信息
         */
        [PutAttribute("/v0.6/userspace/{mid}/chapters/{cid}")]
        void ModifyChapter(Callback<ChapterInfo> cb, [PathAttribute("mid")] string mid, [PathAttribute("cid")] string cid, [BodyAttribute] ChapterInfo chapter);

        /**
         * 删除章
         */
        [DeleteAttribute("/v0.6/userspace/{mid}/chapters/{cid}")]
        void DeleteChapter(Callback<ChapterDeleteResult> cb, [PathAttribute("mid")] string mid, [PathAttribute("cid")] string cid);

       
        /**
         * 根据章的id查询某一章信息
         */
        [GetAttribute("/v0.6/userspace/{mid}/chapters/{cid}")]
        void GetChapter( Callback<ChapterInfo> cb, [PathAttribute("mid")] string mid, [PathAttribute("cid")] string cid);

        /**
         * 根据章的id查询所有子资源
         */
        [GetAttribute("/v0.6/userspace/{mid}/chapters/{cid}/subitems")]
        void GetAllChapter(Callback<BaseEntry<ChapterInfo>> cb, [PathAttribute("mid")] string mid, [PathAttribute("cid")] string cid);


        //根据章节ID获取章节详情
        [GetAttribute("/v0.6/assets/actions/query?include=LC,TI,CG,CR&limit=({offset},{amount})&words=&coverage=User/{mid}/&relation=chapters/{cid}/")]
        void GetChapterDetail(Callback<BaseEntry<ChapterDetail>> cb, [PathAttribute("mid")] string mid, [PathAttribute("cid")] string cid, [PathAttribute("offset")]int offset, [PathAttribute("amount")]int amount);


    }
}
