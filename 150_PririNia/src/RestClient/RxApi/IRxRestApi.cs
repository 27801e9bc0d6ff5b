/*
 * Declares the REST endpoints for chapters and resource lookups as annotated methods. Each method
 * returns a UniRx observable of the deserialized response. Every chapter route starts with the
 * userspace identifier that fills its mid placeholder.
 */
using UnityEngine;
using Retrofit;
using Retrofit.Methods;
using Retrofit.Parameters;
using Retrofit.Converters;
using Newtonsoft.Json;
using UniRx;
using PririNia.QUANONEXHttpClient;
using PririNia.CS;
using RetrofitParameters = Retrofit.Parameters;

namespace PririNia.RestClient.RxApi
{
	/// <summary>
	/// The category endpoints write the query string into the route template and fill it through
	/// Path parameters. Every value, even limit and is_round, is therefore a string.
	/// GetCategoryAssets binds thirteen such placeholders.
	/// </summary>
	public interface IRxRestApi
	{
		/// <summary>
		/// The id argument fills the mid placeholder, and the response carries the chapter as
		/// created.
		/// </summary>
		[Post("/v0.6/userspace/{mid}/chapters")]
		IObservable<ChapterInfo> CreateChapter([Path("mid")] string id, [Body] ChapterCreate chapter);
		[Put ("/v0.6/userspace/{mid}/chapters/{cid}")]
		IObservable<ChapterInfo> ModifyChapter ([Path ("mid")] string mid, [Path ("cid")] string cid, [Body] ChapterInfo chapter);
		[Delete("/v0.6/userspace/{mid}/chapters/{cid}")]
		IObservable<ChapterDeleteResult> DeleteChapter([Path ("mid")] string mid, [Path ("cid")] string cid);
		[Get("/v0.6/userspace/{mid}/chapters/{cid}")]
		IObservable<ChapterInfo> GetChapter([Path ("mid")] string mid, [Path ("cid")] string cid);

		/*获取资源分类列表*/
		[Get("/v0.6/classifications?pattern_code={pattern_code}")]
		IObservable<BaseEntry<CategoryItem>> GetCategories([Path("pattern_code")] string pattern_code);

		/*获取分类资源列表*/
		[Get("/v0.6/{res_type}/actions/retrieve?" +
		"words={words}&category={category}&category_exclude={category_exclude}" +
		"&include={include}&limit={limit}&coverage={coverage}&prop={prop}" +
		"&orderby={orderby}&relation={relation}&is_round={is_round}&round_scale={round_scale}&source={source}")]
		IObservable<BaseEntry<CategoryAssetsItem>> GetCategoryAssets (
			[Path("res_type")] string resType, [Path("words")] string words,
			[Path("category")] string category, [Path("category_exclude")] string category_exclude,
			[Path("include")] string include, [Path("limit")] string limit,
			[Path("coverage")] string coverage, [Path("prop")] string prop,
			[Path("orderby")] string orderby, [Path("relation")] string relation,
			[Path("is_round")] string is_round, [Path("round_scale")] string round_scale, [Path("source")] string source);

	}

}
