/*
 * Fetches the shared avatar session through a reactive request on the common host. It overrides
 * SetRestAPI to build its own base URL from ResInfoConfig and to register ICommonSessionApi.
 * GetCommonSession returns an observable of SetAvatarSessionInfo.
 */
using System;
using UnityEngine;
using PririNia.QUANONEXHttpClient;
using PririNia.QUANONEXHttpClient.Bean;
using PririNia.QUANONEXHttpClient.Common;
using PririNia.RestClient.Api;
using PririNia.RestClient.Adapter;
using PririNia.RestClient.RxApi;

using UniRx;


namespace PririNia.RestClient.Service
{
    using UniRx; // IObservable<T> is UniRx's here, not System's (net48 has both)
    public class RxCommonSessionServer : ApiRestAdapter, ICommonSessionApi
    {
        public static RxCommonSessionServer Instance;

        private void Awake()
        {
            Instance = this;
            base.Awake();
        }

       
        protected override Type GetInterfaceType()
        {
            return typeof(ICommonSessionApi);
        }
        protected override void SetRestAPI()
        {
            baseUrl = "http://" + ResInfoConfig.Instance.GetCommonCsHost();
            iRestInterface = GetInterfaceType();
        }

        public IObservable<SetAvatarSessionInfo> GetCommonSession()
        {
            return SendRequest<SetAvatarSessionInfo>() as IObservable<SetAvatarSessionInfo>;
        }
    }
}
