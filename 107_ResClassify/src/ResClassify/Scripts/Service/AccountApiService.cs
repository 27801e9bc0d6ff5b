/*
 * Exposes account calls as UniRx observables. Logout, user-info change, session fetch and avatar
 * fetch pass their arguments straight to SendRequest and cast the result. Avatar upload and file
 * download instead wrap the blocking UpLoadFileApi.Instance calls in Observable.Create. Those
 * wrapped calls run inside the subscribe function, so each subscription repeats the transfer on
 * whatever thread subscribes.
 */
using LitJson;
using ResClassify.Adapter;
using ResClassify.Api;
using Retrofit.Parameters;
using System.IO;
using UnityEngine;
using UniRx;
using Retrofit.Converter;

namespace ResClassify.Scripts.Service
{
    public class AccountApiService : ResClassifyBaseService<IAccountApi>, IAccountApi
    {
        /// <summary>
        /// Set in Awake; with several instances in a scene, the last one to wake is the one kept.
        /// </summary>
        public static AccountApiService Instance;

        void Awake()
        {
            Instance = this;
            base.Awake();
        }

        public IObservable<string> Logout([Path("access_token")] string accessToken)
        {
			// The as cast yields null rather than throwing when the returned observable's element
			// type is not string.
			return SendRequest(accessToken) as IObservable<string>;
        }

        public IObservable<UserInfoBody> ModifyUserInfo([Path("user_id")] string userId, [Body] UserInfoBody userInfoBody)
        {
            return SendRequest(userId,userInfoBody) as IObservable<UserInfoBody>;
        }

        public IObservable<SetAvatarSessionInfo> GetCommonSession()
        {
            return SendRequest() as IObservable<SetAvatarSessionInfo>;
        }

        public IObservable<string> GetAvatar([Path("path")] string path)
        {
            return SendRequest(path) as IObservable<string>;
        }

        public IObservable<UpLoadResponseInfo> UploadAvatar(System.IO.FileInfo fileInfo, string sessionId, string distFilePath, UpLoadFileApi.UploadCallback upLoadCallBack = null)
        {
            return Observable.Create<UpLoadResponseInfo>(x =>
            {
                try
                {
                    UpLoadResponseInfo result = null;
                    // A missing file, session or target path is not an error: the observable emits
                    // null and then completes.
                    if (fileInfo != null && !string.IsNullOrEmpty(sessionId) && !string.IsNullOrEmpty(distFilePath))
                    {
                        string responseData = UpLoadFileApi.Instance.UploadFile(fileInfo, distFilePath, sessionId, true, upLoadCallBack);
                        if (!string.IsNullOrEmpty(responseData))
                        {
                            result = convert.FromBody<UpLoadResponseInfo>(responseData);
                        }
                    }
                    x.OnNext(result);
                    x.OnCompleted();
                }
                catch (System.Exception e)
                {
                    // A throw from the upload or from parsing its reply ends here, so the
                    // observable finishes with an error instead of emitting a value.
                    x.OnError(e);
                    Debug.LogErrorFormat(e.Message);
                }
                // By the time this line is reached the transfer has already returned, so
                // unsubscribing cannot interrupt it.
                return Disposable.Empty;
            });
        }


        public IObservable<bool> DownloadFile(string url, string filePath)
        {
			return Observable.Create<bool>(x =>
			{
				try
				{
					bool returnResult = false;
					// An empty url or path emits false instead of raising an error.
					if (!string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(filePath))
					{
						 returnResult = UpLoadFileApi.Instance.DownloadFile(url, filePath);
					}
					x.OnNext(returnResult);
					x.OnCompleted();
				}
				catch (System.Exception e)
				{
					x.OnError(e);
                    Debug.LogErrorFormat(e.Message);
				}
				return Disposable.Empty;
			});
        }
    }
}
