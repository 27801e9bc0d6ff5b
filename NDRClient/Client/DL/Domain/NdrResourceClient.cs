using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace Com.SydeVia.NDR.Client.DL.Domain
{
    /// <summary>
    /// Client of the NDR resource service over HTTP. Get fetches a resource by its id into a local cache folder
    /// (CacheFolder/id/name) and Add uploads a file, getting back the id the service gives it. The answers come on the
    /// frame loop, when the requests complete. The service's address is Host: "Host" in StreamingAssets/NDR/NdrClient.json
    /// unless set.
    /// </summary>
    public static class NdrResourceClient
    {
        private static string _host;
        private static string _cacheFolder;

        public static string Host
        {
            get { return _host ?? (_host = ReadHost()); }
            set { _host = value; }
        }

        public static string CacheFolder
        {
            get { return _cacheFolder ?? Path.Combine(Application.temporaryCachePath, "NDR"); }
            set { _cacheFolder = value; }
        }

        /// <summary>handler(id, local path, error): the path is null and error set when the resource cannot be had.</summary>
        public static void Get(string identifier, string category, ResStyle style, LODLevel lod, Action<string, string, string> handler)
        {
            if (string.IsNullOrEmpty(Host))
            {
                handler?.Invoke(identifier, null, "NDR host is not set");
                return;
            }
            var info = UnityWebRequest.Get(Host + "resources/" + Uri.EscapeDataString(identifier)
                + "?category=" + Uri.EscapeDataString(category ?? "") + "&style=" + style + "&lod=" + lod);
            info.SendWebRequest().completed += _ =>
            {
                var answer = Answer(info);
                if (answer.error != null)
                {
                    handler?.Invoke(identifier, null, answer.error);
                    return;
                }
                string localPath = Path.Combine(Path.Combine(CacheFolder, answer.id), answer.name).Replace('\\', '/');
                // Each download has its own part file, put in place on the frame loop: fetches of one resource may overlap.
                string part = localPath + "." + Guid.NewGuid().ToString("N") + ".part";
                var file = new UnityWebRequest(Host + answer.url, UnityWebRequest.kHttpVerbGET, new DownloadHandlerFile(part), null);
                file.SendWebRequest().completed += __ =>
                {
                    string error = file.error;
                    if (error == null)
                    {
                        if (File.Exists(localPath)) File.Delete(localPath);
                        File.Move(part, localPath);
                    }
                    else if (File.Exists(part))
                    {
                        File.Delete(part);
                    }
                    handler?.Invoke(answer.id, error == null ? localPath : null, error);
                };
            };
        }

        /// <summary>handler(id, error): the id the service gave the uploaded file, or null and the error.</summary>
        public static void Add(string file, Action<string, string> handler)
        {
            if (string.IsNullOrEmpty(Host))
            {
                handler?.Invoke(null, "NDR host is not set");
                return;
            }
            var upload = new UploadHandlerRaw(File.ReadAllBytes(file)) { contentType = "application/octet-stream" };
            var request = new UnityWebRequest(Host + "resources?name=" + Uri.EscapeDataString(Path.GetFileName(file)),
                UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
            request.SendWebRequest().completed += _ =>
            {
                var answer = Answer(request);
                handler?.Invoke(answer.error == null ? answer.id : null, answer.error);
            };
        }

        /// <summary>The service's JSON answer; error holds the service's message or the transfer's error.</summary>
        private static ResourceAnswer Answer(UnityWebRequest request)
        {
            ResourceAnswer answer = null;
            try
            {
                answer = JsonUtility.FromJson<ResourceAnswer>(request.downloadHandler.text);
            }
            catch (Exception)
            {
            }
            answer = answer ?? new ResourceAnswer();
            if (request.error != null && string.IsNullOrEmpty(answer.error))
                answer.error = request.error;
            if (string.IsNullOrEmpty(answer.error))
                answer.error = null;
            return answer;
        }

        private static string ReadHost()
        {
            string file = Path.Combine(Application.streamingAssetsPath, "NDR/NdrClient.json");
            if (!File.Exists(file)) return null;
            string host = JsonUtility.FromJson<Settings>(File.ReadAllText(file)).Host;
            return string.IsNullOrEmpty(host) || host.EndsWith("/") ? host : host + "/";
        }

        [Serializable]
        private class ResourceAnswer
        {
            public string id;
            public string name;
            public string url;
            public string error;
        }

        [Serializable]
        private class Settings
        {
            public string Host;
        }
    }
}
