/*
 * Declares the school-library endpoints: the caller's organization list, a user's school, library
 * categories under a parent path, and a paged, filtered resource query. Each one is exposed as a
 * UniRx observable.
 */
using Retrofit;
using Retrofit.Methods;
using Retrofit.Parameters;
using Retrofit.Converters;
using UniRx;
using PririNia.QUANONEXHttpClient;
using PririNia.QUANONEXHttpClient.Catagory;
using RetrofitParameters = Retrofit.Parameters;

namespace PririNia.RestClient.RxApi
{
	public interface ISchoolLibraryApi
	{
		[Get ("/v1.0/user/organization/dynamic/list")]
		IObservable<System.Collections.Generic.List<OrganizationItem>> GetUserOrganizationList();

		[Get ("/v1.0/school_library/resource/categories")]
		IObservable<System.Collections.Generic.List<SchoolLibraryCategoriesItem>> GetSchoolLibraryCategories([Query ("parent_path")]string parentPath);

		[Get ("/v1.0/school_library/user/{user_id}/school_info")]
		IObservable<SchoolItem> GetUserSchool([Path ("user_id")] string userId);
	
		/// <summary>
		/// These filters are Query parameters rather than route placeholders. Page and size are
		/// strings, so callers format the numbers themselves.
		/// </summary>
		[Get ("/v1.0/school_library/resource/actions/query")]
		IObservable<BusinessEntry<FrontCategoryResItem>> GetSchoolLibraryResList(
			[Query("school_id")]string schoolId,
			[Query("type")]string type, [Query("page")]string page,
			[Query("size")]string size,
			[Query ("words")]string words,
			[Query ("pattern_path")]string patternPath);
	}
}
