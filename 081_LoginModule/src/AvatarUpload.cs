/*
 * Uploads an avatar image in two HTTP steps. Upload stores the user id, bytes and callback in
 * fields, and GetSession fetches an upload session (a token and a target path) into the static
 * _session. On success, UploadToCs posts the bytes as multipart form data. The callback receives
 * (error, "") on any failure or ("", path) on success, where path is the session path plus
 * "/<userId>.jpg". Because these fields belong to the single shared instance, a second Upload
 * started before the first finishes replaces the bytes, user id and callback that the first one
 * will use.
 */
using System;
using UnityEngine;

namespace LoginModule
{
    /// <summary>
    /// 头像upload
    /// </summary>
    public class AvatarUpload
    {
        private static AvatarUpload instance;
        private static Session _session;
        private byte[] _fileBytes;
        private Action<string, string> _uploadCallback;
        private string _userId;

        /// <summary>
        /// Creates the shared instance on first use; _session starts as an empty Session and is
        /// replaced by each successful GetSession.
        /// </summary>
        public static AvatarUpload Instance()
        {
            if (instance == null)
            {
                instance = new AvatarUpload();
                _session = new Session();
            }

            return instance;
        }

        /// <summary>
        /// 上传头像
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="fileBytes"></param>
        /// <param name="uploadCallback"></param>
        public void Upload(string userId, byte[] fileBytes, Action<string, string> uploadCallback)
        {
            _fileBytes = fileBytes;
            _userId = userId;
            _uploadCallback = uploadCallback;


            // UploadToCs runs only after the session response has been parsed, because it reads
            // _session.session and _session.path.
            GetSession(error =>
                {
                    if (!string.IsNullOrEmpty(error))
                    {
                        _uploadCallback(error, "");
                        return;
                    }

                    UploadToCs();
                }
            );
        }


        private void GetSession(Action<string> callback)
        {
            // The session request goes to CommonCsHost, while the upload itself goes to CsHost.
            Uri uri = new Uri(String.Format("{0}/v0.1/csession/avatar", HostSetting.Instance.CommonCsHost));

            BestHTTP.HTTPRequest request = new BestHTTP.HTTPRequest(uri,
            BestHTTP.HTTPMethods.Get,
            (sendData, reponseData) =>
                {

                    // HttpError returns an empty string only when a response arrived with a
                    // success status, so any non-empty value here means the request failed.
                    string error = HttpError(sendData);
                    string resData = "";

                    if (!string.IsNullOrEmpty(error))
                    {
                        callback(error);
                        return;
                    }

                    resData = reponseData.DataAsText;
                    try
                    {
                        // Only the path and session keys of the response are read into the
                        // Session.
                        _session = UnityEngine.JsonUtility.FromJson<Session>(resData);
                    }
                    catch (System.Exception e)
                    {
                        string errorMsg = "json reader error , url :" + uri.AbsoluteUri + ", json Text:" + resData + ", error: " + e;
                        callback(errorMsg);
                        Debug.LogError(errorMsg);
                        return;
                    }

                    // An empty string tells the caller that the session is ready.
                    callback("");


                });

            
            // The signature covers the method, the path with its query and the host, so the header
            // must be built from the same uri that is sent.
            request.AddHeader("Authorization", VLAuthorization.Authorization.Instance.GetAuthorization("GET", uri.PathAndQuery, uri.Host));
            request.Send();
        }

        private void UploadToCs()
        {
            Uri uri = new Uri(String.Format("{0}/v0.1/upload?session={1}", HostSetting.Instance.CsHost, _session.session));

            // Example: session path "avatars" and user "42" give "avatars/42.jpg", which is sent
            // as filePath and also returned to the caller on success.
            string avatarPath = _session.path + "/" + _userId + ".jpg";


            BestHTTP.HTTPRequest request = new BestHTTP.HTTPRequest(uri,
            BestHTTP.HTTPMethods.Post,
            (sendData, reponseData) =>
                {

                    string error = HttpError(sendData);

                    if (!string.IsNullOrEmpty(error))
                    {
                        _uploadCallback(error, "");
                        return;
                    }

                    _uploadCallback("", avatarPath);


                });
            request.AddHeader("Authorization", VLAuthorization.Authorization.Instance.GetAuthorization("POST", uri.PathAndQuery, uri.Host));

            WWWForm postData = new WWWForm();
            postData.headers["Content-Type"] = "multipart/form-data";
            postData.AddField("filePath", avatarPath);
            postData.AddField("scope", "1");
            postData.AddBinaryData("file", _fileBytes);

            request.SetFields(postData);
            request.Send();
        }

        /// <summary>
        /// Turns a finished request into error text. No response gives the exception message or
        /// "service error", a non-success status gives the code and message, and success gives an
        /// empty string. Any non-empty result is also logged.
        /// </summary>
        private string HttpError(BestHTTP.HTTPRequest request)
        {

            string error = string.Empty;

            if (request.Response == null)
            {

                if (request.Exception != null)
                {
                    error = request.Exception.Message + ", url:" + request.CurrentUri;
                }
                else
                {
                    error = "service error, url:" + request.CurrentUri;
                }
            }
            else if (!request.Response.IsSuccess)
            {
                error = "error code :" + request.Response.StatusCode + ", message : " + request.Response.Message + ", url:" + request.CurrentUri;
            }

            if (!string.IsNullOrEmpty(error))
            {
                Debug.LogError("HttpError!!! , Msg:" + error);
            }

            return error;

        }

        /// <summary>
        /// Target of JsonUtility in GetSession, so its field names must match the JSON keys.
        /// </summary>
        internal class Session
        {
            public string path;
            public string session;
        }
    }
}
