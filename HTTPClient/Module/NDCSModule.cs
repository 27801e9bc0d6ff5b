// Company library HTTPClient, written from its callers (110 HttpClientAdapt.UploadToCS, 108 DownloadTask, 110 UploadTask):
// uploads a file to the content service (CS) in chunks, one multipart POST a chunk to the upload address, which
// carries the CS session in its query. Each POST sends the fields
//   filePath = the file's path on the CS, scope = its scope, file = the chunk's bytes (filename: the local file's name),
// and, when the file takes more than one chunk: name (the file's name), size (its length), chunks (their count),
// chunk (this one's index from 0). A chunk is sent when the one before it has been answered with success.
using System;
using System.IO;
using HTTPModule;

namespace HTTPClient.Module
{
    /// <summary>Bytes of the file answered so far, of uploadLength in all.</summary>
    public delegate void OnUploadProgressDelegate(NDHttpRequest request, long uploaded, long uploadLength);

    /// <summary>The upload was stopped (NDCsHttpRequest.Abort).</summary>
    public delegate void OnRequestAbortedDelegate(NDHttpRequest request);

    public class NDCSModule
    {
        private static readonly NDCSModule s_Instance = new NDCSModule();
        public static NDCSModule Instance { get { return s_Instance; } }

        /// <summary>
        /// Starts the upload of localFilePath (an exception at once when it cannot be read). finished gets the last
        /// chunk's answer (or the failed one's, with a null response when none came); chunkFinished each chunk's answer;
        /// progress the bytes answered so far; aborted, instead of finished, a stopped upload.
        /// </summary>
        public NDCsHttpRequest Upload(Uri uri, string localFilePath, string distFilePath, string scope,
            OnRequestFinishedDelegate finished, OnUploadProgressDelegate progress, OnRequestFinishedDelegate chunkFinished,
            OnRequestAbortedDelegate aborted, int chunkSize)
        {
            if (!File.Exists(localFilePath)) throw new FileNotFoundException("file to upload not found", localFilePath);
            var request = new NDCsHttpRequest(uri, localFilePath, distFilePath, scope, finished, progress, chunkFinished, aborted, chunkSize);
            NDHttpManager.Instance.SendRequest(request);
            return request;
        }
    }

    /// <summary>A request to the content service; an upload sends its file chunk by chunk.</summary>
    public class NDCsHttpRequest : NDHttpRequest
    {
        private readonly string _localPath, _distPath, _scope;
        private readonly OnUploadProgressDelegate _progress;
        private readonly OnRequestFinishedDelegate _chunkFinished;
        private readonly OnRequestAbortedDelegate _aborted;
        private readonly long _chunkSize;
        private long _length;
        private int _chunks;

        public NDCsHttpRequest(Uri uri, HTTPMethods methodType, bool isKeepAlive, bool disableCache, OnRequestFinishedDelegate callback)
            : base(uri, methodType, isKeepAlive, disableCache, callback)
        {
        }

        internal NDCsHttpRequest(Uri uri, string localPath, string distPath, string scope, OnRequestFinishedDelegate finished,
            OnUploadProgressDelegate progress, OnRequestFinishedDelegate chunkFinished, OnRequestAbortedDelegate aborted, int chunkSize)
            : base(uri, HTTPMethods.Post, true, true, finished)
        {
            _localPath = localPath;
            _distPath = distPath;
            _scope = scope;
            _progress = progress;
            _chunkFinished = chunkFinished;
            _aborted = aborted;
            _chunkSize = Math.Max(1, chunkSize);
        }

        internal override void Start()
        {
            if (_localPath == null)
            {
                base.Start();
                return;
            }
            _length = new FileInfo(_localPath).Length;
            _chunks = (int)Math.Max(1, (_length + _chunkSize - 1) / _chunkSize);
            SendChunk(0);
        }

        private void SendChunk(int index)
        {
            long offset = index * _chunkSize;
            var data = new byte[Math.Min(_chunkSize, _length - offset)];
            using (var file = File.OpenRead(_localPath))
            {
                file.Position = offset;
                int read = 0, n;
                while (read < data.Length && (n = file.Read(data, read, data.Length - read)) > 0) read += n;
            }
            string name = Path.GetFileName(_localPath);
            Transmit(r =>
            {
                r.AddField("filePath", _distPath);
                r.AddField("scope", _scope);
                if (_chunks > 1)
                {
                    r.AddField("name", name);
                    r.AddField("size", _length.ToString());
                    r.AddField("chunks", _chunks.ToString());
                    r.AddField("chunk", index.ToString());
                }
                r.AddBinaryData("file", data, name, "application/octet-stream");
            }, null, () => ChunkEnded(index, offset + data.Length));
        }

        private void ChunkEnded(int index, long uploaded)
        {
            if (State == HTTPRequestStates.Aborted || Aborted)
            {
                if (_aborted != null) _aborted(this);
                return;
            }
            bool ok = State == HTTPRequestStates.Finished && response != null && response.IsSuccess;
            if (_chunkFinished != null) _chunkFinished(this, response);
            if (ok && _progress != null) _progress(this, uploaded, _length);
            if (ok && index + 1 < _chunks)
            {
                SendChunk(index + 1);
                return;
            }
            if (Callback != null) Callback(this, response);
        }
    }
}
