/*
 * Builds resource and plugin query URLs against a configurable server host and fetches them
 * through ApiService, reporting results through caller callbacks. Each method checks its inputs
 * first and calls finished(null, message) synchronously when they are empty. An exception while
 * building or sending the request goes to onError with its message. Otherwise finished later
 * receives the parsed body and an empty message, with a null body when the request or JSON parsing
 * failed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GarreLor
{
    internal class DownloadApi
    {
        /// <summary>
        /// fiddlerPort is passed straight to ApiService, so any value above zero proxies every
        /// request through localhost.
        /// </summary>
        public DownloadApi(string serverHost, int fiddlerPort = 0)
        {
            apiService = new ApiService(fiddlerPort);
            ServerHost = serverHost;
        }

        /// <summary>
        /// Requests /v0.6/assets/{resourceId}?include=LC,TI and delivers the parsed DownloadBody.
        /// </summary>
        public void GetDownloadInfo(string resourceId, string lanbetecCategory, string platform, GetDownloadInfoFinished finished = null, Action<string> onError = null)
        {
            if (string.IsNullOrEmpty(resourceId))
            {
                if (finished != null)
                {
                    finished(null, "resourceId为空");
                }
                return;
            }
            try
            {
                string pathAndQuery = string.Format("/v0.6/assets/{0}?include=LC,TI", resourceId);
                Uri uri = new Uri(ServerHost + pathAndQuery);
                apiService.Get<DownloadBody>(uri, delegate (DownloadBody info)
                {
                    if (finished != null)
                    {
                        finished(info, "");
                    }
                });
            }
            catch (Exception ex)
            {
                if (onError != null)
                {
                    onError(ex.Message);
                }
            }
        }

        /// <summary>
        /// Fills in missing category and platform on the caller's own DownloadModel objects with
        /// NONE, then packs every model into one keys query. For a model with ResourceId "r1" and
        /// category CONFIG_FILE the entry is "r1|CONFIG_FILE|CROSS,", whatever its platform. Every
        /// entry keeps its trailing comma, including the last.
        /// </summary>
        public void GetDownloadInfos(List<DownloadModel> models, GetDownloadInfosFinished finished = null, Action<string> onError = null)
        {
            if (models == null || models.Count == 0)
            {
                if (finished != null)
                {
                    finished(null, "models为空");
                }
                return;
            }
            string keys = "";
            foreach (DownloadModel m in models)
            {
                if (string.IsNullOrEmpty(m.LanbeTecCategory))
                {
                    m.LanbeTecCategory = LanbeTecCategory.NONE.ToString();
                }
                if (string.IsNullOrEmpty(m.Platform))
                {
                    m.Platform = Platform.NONE.ToString();
                }
                string platform = this.GetPlatformByCategory(m.Platform, m.LanbeTecCategory);
                keys += m.ResourceId + "|" + m.LanbeTecCategory + "|" + platform + ",";
            }
            
            try
            {
                string pathAndQuery = string.Format("/v1.0/general/resources_specs?keys={0}", keys);
                Uri uri = new Uri(ServerHost + pathAndQuery);
                // The body is parsed as a list, so one callback delivers results for all models at
                // once, or null on failure.
                apiService.Get<List<DownloadBody>>(uri, delegate (List<DownloadBody> infos)
                {
                    if (finished != null)
                    {
                        finished(infos, "");
                    }
                });
            }
            catch (Exception ex)
            {
                if (onError != null)
                {
                    onError(ex.Message);
                }
            }
            
        }

        /// <summary>
        /// Both code and version are required and are inserted as-is into
        /// /v1.0/vr/plugins/{code}/versions/{version}.
        /// </summary>
        public void GetPlugin(string code, string version, GetPluginFinished finished = null, Action<string> onError = null)
        {
            if (string.IsNullOrEmpty(code) || string.IsNullOrEmpty(version))
            {
                if (finished != null)
                {
                    finished(null, "参数为空");
                }
                return;
            }
            try
            {
                string pathAndQuery = string.Format("/v1.0/vr/plugins/{0}/versions/{1}", code, version);
                Uri uri = new Uri(ServerHost + pathAndQuery);
                apiService.Get<PluginBody>(uri, delegate (PluginBody info)
                {
                    if (finished != null)
                    {
                        finished(info, "");
                    }
                });
            }
            catch (Exception ex)
            {
                if (onError != null)
                {
                    onError(ex.Message);
                }
            }
        }

        /// <summary>
        /// The CONFIG_FILE, INTRODUCTION_IMAGE and SOURCE_FILE categories are always keyed with
        /// platform CROSS; every other category keeps the model's platform.
        /// </summary>
        private string GetPlatformByCategory(string platform, string lanbeTecCategory)
        {
            string result;
            if (lanbeTecCategory == LanbeTecCategory.CONFIG_FILE.ToString() || lanbeTecCategory == LanbeTecCategory.INTRODUCTION_IMAGE.ToString() || lanbeTecCategory == LanbeTecCategory.SOURCE_FILE.ToString())
            {
                result = Platform.CROSS.ToString();
            }
            else
            {
                result = platform;
            }
            return result;
        }
        private ApiService apiService;
        private string ServerHost;

        /// <summary>
        /// Only affects URLs built after the call; requests already sent keep their host.
        /// </summary>
        internal void ResetServerHost(string serverHost) { ServerHost = serverHost; }
    }
}
