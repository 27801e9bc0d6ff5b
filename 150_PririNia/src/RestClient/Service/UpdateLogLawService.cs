/*
 * Unity component that fetches an update-log item by version and type through IUpdateLogLawApi,
 * with a static handle to itself. It reuses the business-server setup and then sets baseUrl to the
 * server host again. Its single endpoint method hands the two strings to SendRequest, with version
 * first and type second.
 */
using System;
using UnityEngine;
using UniRx;
using Retrofit.HttpImpl;
using UnityEngine.Networking;
using Retrofit;
using Retrofit.Converter;
using Retrofit.Parameters;
using Object = UnityEngine.Object;
using PririNia.RestClient.Adapter;
using PririNia.CS;
using PririNia.RestClient.RxApi;
using PririNia.QUANONEXHttpClient;
using PririNia.RestClient.HttpEngine;
using PririNia.QUANONEXHttpClient.Bean;
using PririNia.QUANONEXHttpClient.Catagory;
using System.Collections.Concurrent;

namespace PririNia.RestClient.Service
{
    using UniRx; // IObservable<T> is UniRx's here, not System's (net48 has both)
    public class UpdateLogLawService : RxBusinessServerAdapter, IUpdateLogLawApi
    { 
        public static UpdateLogLawService Instance;

        private void Awake()
        {
            Instance = this;
            InitBaseUrl();
            // InitBaseUrl has already written this same host, so this line only repeats that
            // assignment.
            baseUrl = ResInfoConfig.Instance.GetServerHost();
        }

        protected override Type GetInterfaceType()
        {
            return typeof(IUpdateLogLawApi);
        }

        public IObservable<UpdateLogLawItem> GetUpdateLogLaw(string version,string type)
        {
            return SendRequest<UpdateLogLawItem>(version,type) as IObservable<UpdateLogLawItem>;
        }

       
    }
}
