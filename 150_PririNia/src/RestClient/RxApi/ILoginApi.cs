/*
 * Declares logout, which deletes the access token named in the route, and a PATCH that updates a
 * user's info and returns the resulting UserInfoBody.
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
    public interface ILoginApi
    {
        [Delete("/tokens/{access_token}")]
        IObservable<string> Logout([Path("access_token")] string accessToken);

        [Patch("/users/{user_id}")]
        IObservable<UserInfoBody> ModifyUserInfo([Path("user_id")] string userId, [Body] UserInfoBody userInfoBody);
    }
}
