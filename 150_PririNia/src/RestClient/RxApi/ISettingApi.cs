/*
 * Fetches a static file by path with the attachment flag set in the route, yielding its body as a
 * string observable.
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
	public interface ISettingApi
	{
		[Get("/v0.1/static/{path}?attachment=true")]
		IObservable<string> GetAvatar([Path("path")] string path);
	}
}
