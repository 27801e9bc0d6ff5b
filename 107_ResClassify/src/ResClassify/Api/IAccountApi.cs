/*
 * Declares REST calls for account actions: logout by token, profile update, fetching an avatar
 * upload session and downloading an avatar by path.
 */
using HTTPClient.Entity;
using Retrofit.Methods;
using Retrofit.Parameters;
using UniRx;

namespace ResClassify.Api
{
    public interface IAccountApi
    {
        [Delete("/tokens/{access_token}")]
        IObservable<string> Logout([Path("access_token")] string accessToken);

        [Patch("/users/{user_id}")]
        IObservable<UserInfoBody> ModifyUserInfo([Path("user_id")] string userId,
            [Body] UserInfoBody userInfoBody);

        [Get("/v0.1/csession/avatar")]
        IObservable<SetAvatarSessionInfo> GetCommonSession();

        /// <summary>
        /// The attachment=true query is fixed in the route, so every avatar request sends it.
        /// </summary>
        [Get("/v0.1/static/{path}?attachment=true")]
        IObservable<string> GetAvatar([Path("path")] string path);
    }
}
