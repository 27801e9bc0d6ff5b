/*
 * Sends the app's HTTP traffic through BestHTTP. CHttp is a coroutine that builds a JSON request
 * from a NetworkRequest, waits for it to finish, and then passes the response to that request's
 * success or error callback. CDownloadBigFile streams a large file to disk in 4096-byte fragments
 * and can resume from a byte offset when the server honours a Range header. Both methods pass each
 * request's outcome to NetworkException.Instance.CatchException. The download keeps its byte
 * counts in variables captured by one callback, so the counts carry over between the repeated
 * calls that callback gets during a single request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;
using System.IO;
using System.Text;
using BestHTTP;

namespace JaldaRex
{
    public class NetworkModule : TempAPPCommon.MonoSingletonBase<NetworkModule>
    {

        #region Http

        public IEnumerator CHttp(NetworkRequest netRequest, params object[] args)
        {
            string lurl = netRequest.scheme + netRequest.host + netRequest.url;
            System.Uri uri = new Uri(lurl);
            // BestHTTP's finished callback here only logs; the success and error routing after
            // the yield is what decides the outcome.
            HTTPRequest request = new HTTPRequest(uri, netRequest.method, (req, resp) =>
            {
                NetworkException.Instance.CatchException(req, resp);
            });
            request.AddHeader("Accept", "application/json");
            request.AddHeader("Content-Type", "application/json");
            // The arguments are days, hours, minutes, seconds and milliseconds, so this timeout is
            // 80 seconds.
            request.Timeout = new TimeSpan(0, 0, 0, 0, 80000);
            if (netRequest.method == HTTPMethods.Post)
            {
                // A body is attached only for Post. Any other method sends no payload even when
                // data is set.
                request.RawData = Encoding.UTF8.GetBytes(netRequest.data);
            }
            //添加Header
            if (netRequest.Headers != null)
            {
                // Caller headers are added after the two JSON defaults.
                foreach (var item in netRequest.Headers)
                {
                    request.AddHeader(item.Key, item.Value);
                }
            }
            request.Send();

            // The coroutine resumes here once BestHTTP finishes the request, whether it succeeded,
            // failed or timed out.
            yield return request;
            if (request.Response != null)
            {
                //返回的字符串里面包含host_id
                if (request.Response.DataAsText.Contains("host_id"))
                {
                    // Any body containing the text "host_id" is treated as an error, whatever the
                    // status code.
                    Debug.Log("###ERROR URL:" + lurl + ",###ERROR Info:" + request.Response.DataAsText);
                    if (netRequest.onRequestFinishedError != null)
                    {
                        netRequest.onRequestFinishedError(request.Response, args);
                    }
                }
                else
                {
                    if (netRequest.onRequestFinished != null)
                    {
                        netRequest.onRequestFinished(request.Response, args);
                    }
                }
            }
            else
            {
                // A null response reaches this branch after a failure with no reply. The error
                // callback then receives null as the response, so handlers must allow for that.
                Debug.Log("C" + netRequest.method.ToString() + " error: request's response is null." + "\n url:" + lurl);
                if (netRequest.onRequestFinishedError != null)
                {
                    netRequest.onRequestFinishedError(request.Response, args);
                }
            }
        }

        #endregion



        #region Download File For Big Size File
        //异步下载大文件
        int rep = 0;


        /// <summary>
        ///   异步下载大文件
        /// </summary>
        /// <param name="url"> Url.</param>
        /// <param name="funcname">方法名.</param>
        /// <param name="fileSavePath">文件储存路径.</param>
        /// <param name="callback">下载完成回调.</param>
        /// <param name="downloadProgress">下载进度回调.</param>
        /// <param name="downloaded">下次要开始下载的位置</param>
        /// <param name="index">下载资源的的索引.</param>
        /// <returns></returns>
        public BestHTTP.HTTPRequest CDownloadBigFile(string url, string funcname, string fileSavePath,
        OnDownloadBigFileComplete callback,
        OnDownloadBigFileProgress downloadProgress,
         int downloaded = 0,
        int index = 0)
        {
            // The exception message is just the word "url".
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentException("url");
            }
            // Negative offsets are clamped to 0, which means a fresh download with no Range
            // header.
            if (downloaded < 0)
            {
                downloaded = 0;
            }

            string nonce = MathMethods.GetNonce();
            Uri uri = new Uri(url);
            //服务器返回的服务器返回的（完整）文件的大小（我们可以理解为当拥有了一个完整的文件后，才点击暂停）
            int dataLength = 0;
            //是否获取到服务器返回的数据。
            bool isGetDataLength = false;
            // This counts only the bytes received by this request. Progress figures add the
            // starting offset to it.
            int currentDownloaded = 0;

            // The target directory is computed once here so the callback can create it before
            // writing the first fragments.
            string directory = Path.GetDirectoryName(fileSavePath);

            HTTPRequest request = new HTTPRequest(uri, BestHTTP.HTTPMethods.Get,
            (req, resp) => {
                ///捕获异常信息
                NetworkException.Instance.CatchException(req, resp);

                // On failure the last known counts are still reported, so a progress display can
                // show where the download stopped.
                if (req.State == HTTPRequestStates.Error || (resp != null && !resp.IsSuccess))
                {
                    if (downloadProgress != null)
                    {
                        //downloaded 下载数据的大小
                        //dataLength 文件的总大小
                        //index
                        downloadProgress(index, downloaded + currentDownloaded, downloaded + dataLength);
                    }
                }

                // With streaming enabled this branch can run several times for one request, each
                // time with a new batch of fragments.
                if (resp != null && resp.IsSuccess)
                {
                    //反复检测是否获取到对应的数据。
                    if (!isGetDataLength)
                    {
                        //返回的HTTPMessage里面储存的键值对信息 Content-length
                        string length = resp.GetFirstHeaderValue("content-length");
                        //下载的文件的原始大小（转化字节型为int形--） dataLength
                        if (int.TryParse(length, out dataLength))
                        {
                            //已经获取到了数据，停止继续获取
                            isGetDataLength = true;
                        }
                        //downloaded 代表的是已经下载完成的资源的大小（用在断点续传过程中） downloaded>0 
                        if (downloaded > 0 && resp.GetRange() == null)
                        {
                            try
                            {
                                if (File.Exists(fileSavePath))
                                {
                                    File.Delete(fileSavePath);
                                }
                            }
                            catch (Exception ex)
                            {
                                Debug.LogError(ex);
                            }

                            //重新下载
                            downloaded = 0;

                            Debug.Log(string.Format("不支持断点续传，下载地址：{0}  保存路径：{1}", url, fileSavePath));
                        }
                    }

                    // The fragments are summed into currentDownloaded before they are written. If
                    // the write fails, the progress and completion checks still count those bytes.
                    List<byte[]> fragments = resp.GetStreamedFragments();

                    if (fragments != null)
                    {
                        //计算已经下的数据大小
                        foreach (var f in fragments)
                        {
                            currentDownloaded += f.Length;
                        }
                        try
                        {
                            //如果下载的目录不存在
                            if (!Directory.Exists(directory))
                            {
                                //创建下载的目录
                                Directory.CreateDirectory(directory);
                            }
                            //如果下载的目录存在
                            using (FileStream fs = new FileStream(fileSavePath, FileMode.Append, FileAccess.Write, FileShare.Read))
                            {
                                foreach (var f in fragments)
                                {
                                    fs.Write(f, 0, f.Length);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Debug.LogError(ex);
                        }
                    }

                    //回调函数
                    if (downloadProgress != null)
                    {
                        // For example, with downloaded 1000, a content-length of 3000 and 2048
                        // bytes received so far, this reports (index, 3048, 4000). Content-length
                        // here is the size of the remaining part only.
                        downloadProgress(index, downloaded + currentDownloaded, downloaded + dataLength);
                    }

                    bool isComplete = false;
                    // The downloaded terms cancel, so completion means currentDownloaded equals
                    // content-length, for example 3000 of 3000, with streaming finished.
                    if (resp.IsStreamingFinished && downloaded + currentDownloaded == downloaded + dataLength && callback != null)
                    {
                        callback(index);
                        isComplete = true;
                    }
                    // isComplete stops the callback firing twice within one invocation. This
                    // branch also covers a Finished state where the byte counts did not match.
                    if (req.State == HTTPRequestStates.Finished && !isComplete && callback != null)
                    {
                        callback(index);
                    }
                }
            });
            ///设置数据的回调，即在下载途中只要有进程传回来信号就执行一次data的回调。
            request.UseStreaming = true;
            /////设置接收回来的碎片zise
            request.StreamFragmentSize = 4096;
            /////禁止本地获取数据
            request.DisableCache = true;

            if (downloaded > 0)
            {
                // The Range header asks the server for the bytes from this offset onward.
                request.SetRangeHeader(downloaded);
            }
            request.Send();

            // The request is returned already sent, so the caller can keep a reference to it.
            return request;
        }

        public delegate void OnDownloadBigFileComplete(int index);
        /// <summary>
        /// download and length include the starting offset, so they describe the whole file, not
        /// only this request.
        /// </summary>
        public delegate void OnDownloadBigFileProgress(int index, int download, int length);
        public delegate void OnDownloadProgress(HTTPRequest req, int download, int length, string identifier);

        #endregion
    }
}
