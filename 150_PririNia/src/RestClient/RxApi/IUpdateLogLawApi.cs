/*
 * Requests the client version log for one version and file type, both sent as query parameters,
 * and yields a single UpdateLogLawItem through a UniRx observable.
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
using PririNia.QUANONEXHttpClient.Catagory;
using RetrofitParameters = Retrofit.Parameters;

namespace PririNia.RestClient.RxApi
{
	public interface IUpdateLogLawApi
	{
		[Get("/v1.0/client_version_logs")]
		IObservable<UpdateLogLawItem> GetUpdateLogLaw([Query("version")] string version, [Query("file_type")] string type);
	}
}
