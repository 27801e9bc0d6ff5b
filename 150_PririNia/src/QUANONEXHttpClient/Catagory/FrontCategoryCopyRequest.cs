/*
 * Carries the query for a resource copy request as a mutable object. Each setter assigns one
 * property and returns the same instance, so a request can be built in one chained expression. No
 * value is checked: setters store whatever they get, including null or negative numbers.
 */
using System;
using Newtonsoft.Json;
using PririNia.QUANONEXHttpClient.Upload;
using String = System.String;

namespace PririNia.QUANONEXHttpClient.Catagory
{
    /// <summary>
    /// 资源复制接口
    /// </summary>
    [Serializable]
    public class FrontCategoryCopyRequest
    {
        public string dimensionId { get; set; } //tags 中的tag.id,但是现在只用校本库根目录Id
        public string tagId { get; set; }    //分类ID( projrct_library_category_for_tree 中返回的 id值)，
        public string words { get; set; }    //搜索关键字
        /// <summary>
        /// Left unset, page stays 0, which the note beside it treats as the first page, so skipping
        /// SetPage asks for page one.
        /// </summary>
        public int page { get; set; }    //页数  从0开始
        /// <summary>
        /// Left unset, size stays 0; nothing here substitutes a default page size.
        /// </summary>
        public int size { get; set; }    //每页条数
        /// <summary>
        /// No JsonProperty attributes appear here, so with Newtonsoft's default settings these
        /// lowercase property names are used as the JSON keys.
        /// </summary>
        public string sorts { get; set; }	//排序（即将弃用） 当前接口支持此参数（展示关联tag高度匹配的资源）

        /// <summary>
        /// 设置tags中的tag.id
        /// </summary>
        /// <param name="dimensionId"></param>
        /// <returns></returns>
        public FrontCategoryCopyRequest SetDimensionId(string dimensionId)
        {
            this.dimensionId = dimensionId;
            // Returning this rather than a copy means each chained call changes the one request
            // object the caller holds.
            return this;
        }
        /// <summary>
        /// 设置分类ID
        /// </summary>
        /// <param name="tagId"></param>
        /// <returns></returns>
        public FrontCategoryCopyRequest SettagId(string tagId)
        {
            this.tagId = tagId;
            return this;
        }
        /// <summary>
        /// 设置搜索关键字
        /// </summary>
        /// <param name="words"></param>
        /// <returns></returns>
        public FrontCategoryCopyRequest SetWords(string words)
        {
            this.words = words;
            return this;
        }
        /// <summary>
        /// 设置页数
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        public FrontCategoryCopyRequest SetPage(int page)
        {
            this.page = page;
            return this;
        }
        /// <summary>
        /// 设置每页条数
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public FrontCategoryCopyRequest SetSize(int size)
        {
            this.size = size;
            return this;
        }
        /// <summary>
        /// 设置排序
        /// </summary>
        /// <param name="sorts"></param>
        /// <returns></returns>
        public FrontCategoryCopyRequest SetSorts(string sorts)
        {
            this.sorts = sorts;
            return this;
        }
    }
}
