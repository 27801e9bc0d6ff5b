using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using ResTransfer.Common.HttpClient;
using ResTransfer.Upload;
using UniRx;

namespace ResTransfer.RequestService
{
    /// <summary>
    /// Sends a resource's files and logos to the content server with an upload session (ResUploadMgr and
    /// ResTransferCompontent.UploadFileToCS): each goes, in chunks, to the session's dist path / its tag (the file's
    /// tag, the logo's tag, "preview" for a preview file) / its name, while its MD5 is computed on a pool thread. A
    /// file counts as uploaded when the server's answer carries its dentry and the server's MD5 of the stored file
    /// equals the local one. progress gets every upload id's progress (0..1) as it moves; finished gets one result a
    /// file, in the order given (files, then logos), with the first error.
    /// </summary>
    public class ResUploadService
    {
        private static readonly ResUploadService s_Instance = new ResUploadService();
        public static ResUploadService Instance { get { return s_Instance; } }

        public void UploadFiles(List<FileInfoData> files, List<LogoInfoItem> logos, UploadResponceBody session, UploadFinished finished, UploadProgressActions progress)
        {
            var uploads = new List<UploadData>();
            foreach (var file in files ?? new List<FileInfoData>())
            {
                if (string.IsNullOrEmpty(file.strFilePath)) continue;
                string tag = file.GetFileTag();
                uploads.Add(new UploadData(Location(session.dist_path, string.IsNullOrEmpty(tag) ? "preview" : tag, file.strFilePath),
                    file.strFilePath, tag, "", 1, file.strUploadID));
            }
            foreach (var logo in logos ?? new List<LogoInfoItem>())
            {
                if (string.IsNullOrEmpty(logo.strFilePath)) continue;
                string tag = logo.GetLogoTag();
                uploads.Add(new UploadData(Location(session.dist_path, tag, logo.strFilePath), logo.strFilePath, "", tag, 1, logo.strUploadID));
            }

            var results = new UploadFileResult[uploads.Count];
            var progresses = new Dictionary<string, float>();
            int left = uploads.Count;
            if (left == 0)
            {
                finished(new UploadResult(true, "", new List<UploadFileResult>()));
                return;
            }
            for (int i = 0; i < uploads.Count; i++)
            {
                int index = i;
                UploadData upload = uploads[i];
                progresses[upload.UploadID] = 0f;
                Send(session, upload, p =>
                {
                    progresses[upload.UploadID] = p;
                    if (progress != null) progress(new Dictionary<string, float>(progresses));
                }, result =>
                {
                    results[index] = result;
                    if (--left > 0) return;
                    var all = new List<UploadFileResult>(results);
                    var failed = all.Find(r => !r.bSuccess);
                    finished(new UploadResult(failed == null, failed == null ? "" : failed.FileUploadErrMsg, all));
                });
            }
        }

        /// <summary>One file: its upload and its MD5, then the result when both have come.</summary>
        private void Send(UploadResponceBody session, UploadData upload, Action<float> progress, Action<UploadFileResult> done)
        {
            var result = new UploadFileResult { UploadId = upload.UploadID, LocalPath = upload.LocalPath, FileTag = upload.FileTag, LogoTag = upload.LogoTag };
            var md5 = new CaculateFileParam { localFilePath = upload.LocalPath, taskID = upload.UploadID, status = CaculateMD5Status.Waiting };
            CsUploadBody answer = null;
            bool answered = false;
            Action complete = () =>
            {
                if (!answered || md5.status == CaculateMD5Status.Waiting || md5.status == CaculateMD5Status.Caculating) return;
                if (answer == null || string.IsNullOrEmpty(answer.dentry_id))
                    result.FileUploadErrMsg = "上传失败：" + upload.LocalPath;
                else if (md5.status != CaculateMD5Status.Success)
                    result.FileUploadErrMsg = "MD5计算失败：" + upload.LocalPath;
                else if (!string.Equals(answer.inode.md5, md5.strMD5code, StringComparison.OrdinalIgnoreCase))
                    result.FileUploadErrMsg = "MD5校验失败：" + upload.LocalPath + "，本地 " + md5.strMD5code + "，服务器 " + answer.inode.md5;
                else
                {
                    result.bSuccess = true;
                    result.DentryId = answer.dentry_id;
                    result.FileMD5 = md5.strMD5code;
                    result.FileSize = answer.inode.size;
                    result.FileCreateTime = answer.create_at;
                    result.FileExt = answer.inode.ext;
                    result.FileMime = answer.inode.mime;
                    result.FileServerPath = "${ref-path}" + answer.path;
                }
                done(result);
            };
            CaculateMD5(md5, p => complete());
            var uri = new Uri(session.access_url + "?session=" + session.session_id);
            HttpClientAdapt.UploadToCS<CsUploadBody>(uri, upload.LocalPath, upload.DistPath, upload.Scope.ToString(), body =>
            {
                if (answered) return;
                answered = true;
                answer = body;
                complete();
            }, p => progress(p));
        }

        /// <summary>The file's MD5 (lower-case hex) on a pool thread; callBack on the frame loop.</summary>
        private static void CaculateMD5(CaculateFileParam param, GetMD5CallBack callBack)
        {
            param.status = CaculateMD5Status.Caculating;
            Observable.Start(() =>
            {
                using (var hash = MD5.Create())
                using (var stream = File.OpenRead(param.localFilePath))
                    return BitConverter.ToString(hash.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
            }).ObserveOnMainThread().Subscribe(code =>
            {
                param.strMD5code = code;
                param.status = CaculateMD5Status.Success;
                callBack(param);
            }, error =>
            {
                param.status = CaculateMD5Status.Failded;
                callBack(param);
            });
        }

        private static string Location(string distPath, string folder, string localPath)
        {
            return (distPath ?? "").TrimEnd('/') + "/" + folder + "/" + Path.GetFileName(localPath);
        }
    }
}
