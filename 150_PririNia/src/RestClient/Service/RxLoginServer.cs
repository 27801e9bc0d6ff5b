/*
 * Login-service client for logging out and updating user info, returning UniRx observables.
 * SetRestAPI takes its base URL from ResInfoConfig's user-center host and registers ILoginApi.
 * Each method passes its arguments to the inherited SendRequest and casts the result to the
 * matching observable type.
 */
using BestHTTP;
using BestHTTP.Forms;
using Newtonsoft.Json;
using System;
using System.IO;

using UnityEngine;

using PririNia.QUANONEXHttpClient;
using PririNia.QUANONEXHttpClient.Bean;
using PririNia.QUANONEXHttpClient.Common;
using PririNia.RestClient.Adapter;
using PririNia.RestClient.RxApi;
using Retrofit;
using Body = Retrofit.Parameters.BodyAttribute;
using Path = Retrofit.Parameters.PathAttribute;
using UniRx;

namespace PririNia.RestClient.Service
{
    using UniRx; // IObservable<T> is UniRx's here, not System's (net48 has both)
    public class RxLoginServer : ApiRestAdapter, ILoginApi
    {

        public static RxLoginServer Instance;

        private void Awake()
        {
            Instance = this;
            base.Awake();
        }

        protected override void SetRestAPI()
        {
            // The host string is used as given, with no scheme added, unlike the common-session
            // server.
            baseUrl = PririNia.QUANONEXHttpClient.ResInfoConfig.Instance.GetUcHost();
            iRestInterface = GetInterfaceType();
        }

        protected override Type GetInterfaceType()
        {
            return typeof(ILoginApi);
        }

        /// <summary>
        /// 登出
        /// </summary>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public IObservable<string> Logout([Path("access_token")] string accessToken)
        {
            return SendRequest<string>(accessToken) as IObservable<string>;
        }

        /// <summary>
        /// 修改用户信息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="userInfoBody"></param>
        /// <returns></returns>
        public IObservable<UserInfoBody> ModifyUserInfo([Path("user_id")] string userId, [Body] UserInfoBody userInfoBody)
        {
            // The user id fills the user_id path segment and the body is sent as a Body parameter;
            // the response is read back as UserInfoBody.
            return SendRequest<UserInfoBody>(userId, userInfoBody) as IObservable<UserInfoBody>;
        }

    }
}
