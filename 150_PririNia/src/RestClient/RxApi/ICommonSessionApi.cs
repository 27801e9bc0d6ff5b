/*
 * Declares one GET on the v0.1 csession avatar route, returning SetAvatarSessionInfo through a
 * UniRx observable.
 */
using BestHTTP.Cookies;
using Retrofit.Parameters;
using UniRx;
using Retrofit.Methods;
using PririNia;
using PririNia.QUANONEXHttpClient;
using PririNia.QUANONEXHttpClient.Bean;

namespace PririNia.RestClient.RxApi
{
    public interface ICommonSessionApi
    {
        [Get("/v0.1/csession/avatar")]
        IObservable<SetAvatarSessionInfo> GetCommonSession();
    }
}
