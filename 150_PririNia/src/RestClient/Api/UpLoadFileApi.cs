using System;
using System.IO;
using System.Net;
using System.Text;
using PririNia.QUANONEXHttpClient;
using PririNia.QuataDor.Upload;

namespace PririNia.RestClient.Api
{
    /// <summary>
    /// Blocking upload to and download from the content service, for the services that run them inside an observable
    /// (on a pool thread through BindLifecycle). An upload is one multipart POST to HOST/v0.1/upload?session=SESSION, HOST
    /// being the upload host a service gave (upLoadUrl) or else the configured CsUploadHost, with the fields of
    /// HTTPClient's content-service upload: filePath (where the file goes), scope and file.
    /// </summary>
    public class UpLoadFileApi
    {
        /// <summary>Bytes of the file sent so far, of total.</summary>
        public delegate void UploadCallback(long uploaded, long total);

        private static readonly UpLoadFileApi s_Instance = new UpLoadFileApi();
        public static UpLoadFileApi Instance { get { return s_Instance; } }

        /// <summary>The service's answer (JSON text); an exception when the upload fails.</summary>
        public string UploadFile(FileInfo fileInfo, string distFilePath, string sessionId, bool isPublic, UploadCallback upLoadCallBack = null, string upLoadUrl = null)
        {
            string host = string.IsNullOrEmpty(upLoadUrl) ? ResInfoConfig.Instance.GetCsUploadHost() : upLoadUrl;
            if (!host.Contains("://")) host = "http://" + host;
            string url = host.TrimEnd('/') + "/v0.1/upload?session=" + Uri.EscapeDataString(sessionId);
            string boundary = "----" + Guid.NewGuid().ToString("N");
            var head = new StringBuilder();
            head.Append("--").Append(boundary).Append("\r\nContent-Disposition: form-data; name=\"filePath\"\r\n\r\n").Append(distFilePath).Append("\r\n");
            head.Append("--").Append(boundary).Append("\r\nContent-Disposition: form-data; name=\"scope\"\r\n\r\n").Append(isPublic ? "1" : "0").Append("\r\n");
            head.Append("--").Append(boundary).Append("\r\nContent-Disposition: form-data; name=\"file\"; filename=\"").Append(fileInfo.Name)
                .Append("\"\r\nContent-Type: application/octet-stream\r\n\r\n");
            byte[] start = Encoding.UTF8.GetBytes(head.ToString());
            byte[] end = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");

            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            request.ContentLength = start.Length + fileInfo.Length + end.Length;
            using (var body = request.GetRequestStream())
            using (var file = fileInfo.OpenRead())
            {
                body.Write(start, 0, start.Length);
                var buffer = new byte[64 * 1024];
                long sent = 0;
                int n;
                while ((n = file.Read(buffer, 0, buffer.Length)) > 0)
                {
                    body.Write(buffer, 0, n);
                    sent += n;
                    if (upLoadCallBack != null) upLoadCallBack(sent, fileInfo.Length);
                }
                body.Write(end, 0, end.Length);
            }
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>As UploadFile, reporting the upload's progress, or its failure, to UploadTaskMgr under id.</summary>
        public string UploadFileRecordId(string id, FileInfo fileInfo, string distFilePath, string sessionId, bool isPublic, UploadCallback upLoadCallBack = null, string upLoadUrl = null)
        {
            try
            {
                return UploadFile(fileInfo, distFilePath, sessionId, isPublic, (uploaded, total) =>
                {
                    UploadTaskMgr.GetInstance().UploadProgress(id, total > 0 ? (float)uploaded / total : 1f);
                    if (upLoadCallBack != null) upLoadCallBack(uploaded, total);
                }, upLoadUrl);
            }
            catch (Exception)
            {
                UploadTaskMgr.GetInstance().UploadError(id);
                throw;
            }
        }

        /// <summary>Saves the body of a GET of url to filePath; false when the request fails.</summary>
        public bool DownloadFile(string url, string filePath)
        {
            try
            {
                string folder = Path.GetDirectoryName(Path.GetFullPath(filePath));
                if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
                using (var client = new WebClient()) client.DownloadFile(url, filePath);
                return true;
            }
            catch (WebException)
            {
                return false;
            }
        }
    }
}
