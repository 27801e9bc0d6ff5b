/*
 * Retrofit-style interface for category lookups. Each method's attribute gives a GET route,
 * PathAttribute parameters fill the matching names in braces, and the result arrives through a
 * Callback of BaseEntry instead of a return value.
 */
using Retrofit.Methods;
using PririNia.QUANONEXHttpClient.Bean;
using Retrofit;
using Retrofit.Parameters;
using PririNia.QUANONEXHttpClient;

namespace PririNia.RestClient
{
    /// <summary>
    /// GetCategories fills only pattern_code. GetCategoryAssets fills res_type in the path plus
    /// twelve query values, all strings, so numbers such as limit must be formatted by the caller.
    /// </summary>
    public interface ICategoryApi
    {
        /**
         * 根据模型获取资源分类
         */
        [GetAttribute("/v0.6/classifications?pattern_code={pattern_code}")]
        void GetCategories(Retrofit.Callback<BaseEntry<CategoryItem>> cb, [PathAttribute("pattern_code")]string pattern_code);

        /**
         * 根据模型和分类id获取该分类下的资源
         */
        [GetAttribute("/v0.6/{res_type}/actions/retrieve?words={words}&category={category}&category_exclude={category_exclude}&include={include}&limit={limit}&coverage={coverage}&prop={prop}&orderby={orderby}&relation={relation}&is_round={is_round}&round_scale={round_scale}&source={source}")]
        void GetCategoryAssets(Retrofit.Callback<BaseEntry<CategoryAssetsItem>> cb, [PathAttribute("res_type")]string resType,
             [PathAttribute("words")]string words, [PathAttribute("category")]string category,  [PathAttribute("category_exclude")]string category_exclude,
         [PathAttribute("include")]string include, [PathAttribute("limit")]string limit, [PathAttribute("coverage")]string coverage,[PathAttribute("prop")]string prop,
         [PathAttribute("orderby")] string orderby, [PathAttribute("relation")] string relation, [PathAttribute("is_round")] string is_round, [PathAttribute("round_scale")] string round_scale,    
         [PathAttribute("source")] string source);
    }
}
