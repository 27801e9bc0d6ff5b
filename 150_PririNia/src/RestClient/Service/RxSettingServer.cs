/*
 * Unity component for avatar and file transfer that keeps a static handle to itself. It points its
 * base URL at the upload host from ResInfoConfig instead of the host the inherited SetRestAPI
 * uses. Upload and download are not sent through SendRequest. Each one wraps a blocking
 * UpLoadFileApi call in Observable.Create, so the transfer runs on whatever thread subscribes, and
 * BindLifecycle can move it off the main thread. GetAvatar is a normal declared endpoint.
 */
using PririNia.QUANONEXHttpClient;
using PririNia.QUANONEXHttpClient.Bean;
using PririNia.QUANONEXHttpClient.Util;
using PririNia.RestClient.Adapter;
using PririNia.RestClient.Api;
using PririNia.RestClient.RxApi;
using Retrofit.Converter;
using System.IO;
using PririNia.QUANONEXHttpClient.Bean;
using System;
using UniRx;
using UnityEngine;
using Retrofit.HttpImpl;
using UnityEngine.Networking;
using Retrofit;
using Retrofit.Parameters;
using Object = UnityEngine.Object;
using PririNia.RestClient.HttpEngine;

namespace PririNia.RestClient.Service
{
    using UniRx; // IObservable<T> is UniRx's here, not System's (net48 has both)
    public class RxSettingServer : ApiRestAdapter, ISettingApi
    {
        public static RxSettingServer Instance;

        private void Awake()
        {
            Instance = this;
            base.Awake();
        }

        protected override Type GetInterfaceType()
        {
            return typeof(ISettingApi);
        }

        protected override void SetRestAPI()
        {
            baseUrl = "http://" + ResInfoConfig.Instance.GetCsUploadHost();
            iRestInterface = GetInterfaceType();
        }


        public IObservable<UpLoadResponseInfo> UploadAvatar(FileInfo fileInfo, string sessionId,
            string distFilePath, UpLoadFileApi.UploadCallback upLoadCallBack = null)
        {
            // Nothing runs until subscription, and each subscription repeats the upload.
            return Observable.Create<UpLoadResponseInfo>(x =>
            {
                try
                {
                    UpLoadResponseInfo value = null;
                    // If the file is null or the session id or destination path is null or empty,
                    // no upload happens and the observable emits null followed by completion, with
                    // no error.
                    if (fileInfo != null && !string.IsNullOrEmpty(sessionId) && !string.IsNullOrEmpty(distFilePath))
                    {
                        var jsonStr = UpLoadFileApi.Instance.UploadFile(fileInfo, distFilePath,
                            sessionId, true, upLoadCallBack);
                        // An empty response also leaves the value null instead of failing the
                        // parse.
                        if (!string.IsNullOrEmpty(jsonStr))
                        {
                            // The response text is parsed with the converter named convert.
                            value = convert.FromBody<UpLoadResponseInfo>(jsonStr);
                        }
                    }

                    x.OnNext(value);
                    x.OnCompleted();
                }
                catch (Exception ex)
                {
                    // Any exception from the upload or the parse goes to OnError and is logged,
                    // and OnCompleted is not called.
                    x.OnError(ex);
                    Debug.LogErrorFormat(ex.Message);
                }

                // The call has already finished by the time this runs, so there is nothing left
                // for disposal to cancel.
                return Disposable.Empty;
            });
        }

        public IObservable<bool> DownloadFile(string url, string filePath)
        {
            return Observable.Create<bool>(x =>
            {
                try
                {
                    bool requestFlag = false;
                    // A null or empty url or path skips the download and emits false.
                    if (!string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(filePath))
                    {
                        // Emits whatever flag UpLoadFileApi returns; exceptions take the OnError
                        // path below.
                        requestFlag = UpLoadFileApi.Instance.DownloadFile(url, filePath);
                    }

                    x.OnNext(requestFlag);
                    x.OnCompleted();
                }
                catch (Exception ex)
                {
                    x.OnError(ex);
                    Debug.LogErrorFormat(ex.Message);
                }

                return Disposable.Empty;
            });
        }

        public IObservable<string> GetAvatar([Path("path")] string path)
        {
            // The path argument fills the "path" placeholder named in the attribute.
            return SendRequest<string>(path) as IObservable<string>;
        }
    }
}
