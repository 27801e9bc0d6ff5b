using System;
using System.Collections.Generic;
using Retrofit;
using Retrofit.Methods;
using Retrofit.Parameters;
using Retrofit.ObjectMapperAdapter;
using UniRx;

namespace ResTransfer.HttpClient.RestClient.RxApi
{
    using UniRx; // IObservable<T> is UniRx's here, not System's (net48 has both)

    /// <summary>
    /// Retrofit-style declaration: each attribute's path template is filled from the [Path]
    /// arguments with matching names, and results arrive as UniRx observables.
    /// </summary>
    public interface IResourceApi
    {
        /// <summary>
        /// 获取上传路径，生成上传请求Token
        /// 请求路径/v0.6/assets/{uuid}/uploadurl?uid={useruuid}
        /// ResourceItem.meta.upload.url
        /// </summary>
        /// <param name="strUuid">资源ID</param>
        /// <param name="strUserID">当前登录用户的ID</param>
        /// <param name="strCoverage">资源的范围public，organization</param>
        /// <param name="bReNew">是否是修改上传,修改上传传true</param>
        /// <returns>返回获取上传路径的相关的json数据</returns>
        [Get("/v0.6/assets/{uuid}/uploadurl?uid={userid}&renew={renew}&coverage={coverage}")]
        IObservable<UploadResponceBody> UploadRequest([Path("uuid")]string strUuid, [Path("userid")]string strUserID, [Path("coverage")]string strCoverage, [Path("renew")]bool bReNew);

        /// <summary>
        /// 获取下载路径，生成下载请求Token
        /// 请求路径/v0.6/assets/{uuid}/downloadurl?uid={userid}
        /// /v0.6/assets/{uuid}/downloadurl?uid={userid}&key={tag}
        /// </summary>
        /// <param name="strUuid">资源ID</param>
        /// <param name="strUserID">当前登录用户的ID</param>
        /// <param name="strTag">文件唯一表示tag号</param>
        /// <returns>返回生成下载请求token相关json数据</returns>
        [Get("/v0.6/assets/{uuid}/downloadurl?uid={userid}&key={tag}")]
        IObservable<DownloadResponceBody> DownloadRequest([Path("uuid")]string strUuid, [Path("userid")]string strUserID, [Path("tag")]string strTag);

        /// <summary>
        /// 创建新资源
        /// 请求路径/v0.6/assets/{uuid}
        /// ResInforBody.uuid
        /// </summary>
        /// <param name="strUuid">资源ID</param>
        /// <returns>返回相关的json数据</returns>
        [Post("/v0.6/assets/{uuid}")]
        IObservable<ResInforBody> CreateNewResource([Path("uuid")]string strUuid, [Body]ResInforBody data);

        /// <summary>
        /// 删除资源
        /// 请求路径/v0.6/assets/{uuid}
        /// ResInforBody.uuid
        /// </summary>
        /// <param name="strUuid">资源ID</param>
        /// <returns>返回相关的json数据</returns>
        [Delete("/v0.6/assets/{uuid}")]
        IObservable<CommonResponceBody> DeleteResource([Path("uuid")]string strUuid);

        /// <summary>
        /// 修改资源相关信息
        /// 请求路径/v0.6/assets/{uuid}
        /// ResInforBody.uuid
        /// </summary>
        /// <param name="strUuid">资源ID</param>
        /// <returns>返回相关的json数据</returns>
        [Put("/v0.6/assets/{uuid}")]
        IObservable<ResInforBody> UpdateResInfo([Path("uuid")]string strUuid, [Body]ResInforBody data);
        /// <summary>
        /// 查询资源详情分类
        /// 请求路径/v0.6/assets/{uuid}
        /// ResInforBody.uuid
        /// </summary>
        /// <param name="strUuid">资源ID</param>
        /// <returns>返回相关的json数据</returns>
        [Get("/v0.6/assets/{uuid}?include=TI,LC,EDU,CG,CR")]
        IObservable<ResInforBody> GetResDetail([Path("uuid")]string strUuid);

        /// <summary>
        /// 查询某个大节点类下的所有子类
        /// 请求路径/v0.8/categories/{nd_code}/datas
        /// </summary>
        /// <param name="strNdCode">大节点代码</param>
        /// <param name="strKey">查询关键词</param>
        /// <param name="Offset">偏移量</param>
        /// <param name="PageSize">页码</param>
        /// <returns>返回相关的json数据</returns>
        [Get("/v0.8/categories/{nd_code}/datas?words={key}&limit=({offset},{pagesize})&parent={ID}")]
        IObservable<ResCategoryBody> GetResCategory([Path("nd_code")]string strNdCode, [Path("key")]string strKey, [Path("offset")]string Offset, [Path("pagesize")]string PageSize, [Path("ID")]string ID);

        /// <summary>
        /// 通过类型查询资源,老的查询资源列表接口,只能查询某几个类型的资源,方便到格格找资源使用该接口
        /// 请求路径/assets/actions/query
        /// 
        /// 具体参数参考api文档中列表(API Version 0.7) > SEARCH CONDITION
        /// </summary>
        /// <param name="strKey">查询关键词</param>
        /// <param name="nIndex">索引</param>
        /// <param name="nOffset">需要查询的个数</param>
        /// <param name="strCategories">查询节点类型</param>
        /// <param name="strCoverage">查询范围</param>
        /// <param name="strProp">查询参数</param>
        /// <returns>返回相关的json数据</returns>
        [Get("/v0.7/assets/actions/query?include=TI,LC,CG,CR&words={key}&limit=({index},{offset})&category={categories}&coverage={coverage}&force_status=true&prop={prop}")]
        IObservable<ResListBody> GetResListByCategory([Path("key")]string strKey, [Path("index")]string nIndex, [Path("offset")]string nOffset, [Path("categories")]string strCategories, [Path("coverage")]string strCoverage, [Path("prop")]string strProp);

        /// <summary>
        /// 请求追溯资源列表
        /// 请求路径/assets/actions/query
        /// ?words&limit=({index},{offset})&coverage={coverage}&include=TI,CG,EDU,CR,LC&relation=assets/{uuid}/&force_status=true&prop=preview_download
        ///  coverage=:资源的范围public，organization
        /// 具体参数参考api文档中列表(API Version 0.7) > SEARCH CONDITION
        /// </summary>
        /// <param name="strUuid">uuid</param>
        /// <param name="nIndex">索引</param>
        /// <param name="nOffset">需要查询的个数</param>
        /// <param name="strCoverage">查询范围</param>
        /// <param name="strProp">查询参数</param>
        /// <returns>返回相关的json数据</returns>
        [Get("/v0.6/assets/actions/query?words&limit=({index},{offset})&coverage={coverage}&include=TI,CG,EDU,CR,LC&relation=assets/{uuid}/&force_status=true&prop={prop}")]
        IObservable<ResListBody> GetResRelations([Path("uuid")]string strUuid, [Path("index")]string nIndex, [Path("offset")]string nOffset, [Path("coverage")]string strCoverage, [Path("prop")]string strProp);

        /// <summary>
        /// 查询资源列表
        /// 请求路径/assets/actions/query
        /// 具体参数参考api文档中列表(API Version 0.7) > SEARCH CONDITION
        /// 其中的resource学段字段如果没有就不要填
        /// prop里面可以填写多个，任意组合
        /// 属性文件有10个格式共计25条属性
        /// 视频类：slides, wmv, restrict_flash, flv, mp4, avi
        /// 图片类：jpeg, bmp, png, gif
        /// 文档类：ppt, pptx, word, excel, pdf, resource_access
        /// 动画类：resources_html5, imscc, resources_flash
        /// 音频类：mp3, ogg
        /// 文件夹：collection
        /// 通用类：preview_download, common
        /// </summary>
        /// <param name="strKey">查询关键词</param>
        /// <param name="nIndex">索引</param>
        /// <param name="nOffset">需要查询的个数</param>
        /// <param name="strCategories">查询节点类型</param>
        /// <param name="strCoverage">查询范围</param>
        /// <param name="strProp">查询参数</param>
        /// <returns>返回相关的json数据</returns>
        [Get("/v0.7/assets/actions/query?include=TI,EDU,LC,CG&words={key}&limit=({index},{offset})&category={categories}&coverage={coverage}&prop={prop}{category_exclude}")]
        IObservable<ResListBody> SearchFiles([Path("key")]string strKey, [Path("index")]string nIndex, [Path("offset")]string nOffset, [Path("categories")]string strCategories, [Path("coverage")]string strCoverage, [Path("prop")]string strProp,[Path("category_exclude")]string category_exclude);


        /// <summary>
        /// 查询某个数组列表中所有的资源信息
        /// 请求路径/v0.6/assets/list
        /// include：此接口查询可以设置需要信息标签 
        /// rid：查询列表的资源Id 支持批量查询
        /// </summary>
        /// <param name="strInclude">需要获取的资源信息中包含的字段信息</param>
        /// <param name="strIDs">需要获取的资源信息中的资源ID列表，只支持资源ID</param>
        ///  <returns>返回相关的json数据</returns> 
        [Get("/v0.6/assets/list?include={include}&rid={rids}")]
        IObservable<Dictionary<string, ResInforBody>> GetResInfoList([Path("include")]string strInclude, [Path("rids")]string strIDs);
    }
}
