namespace AnimalEditor.Common
{
    /// <summary>
    /// The outcome of an asynchronous step: success or a failure message, and the object it produced.
    /// </summary>
    public class AsyncResult
    {
        public string ErrorMsg { get; protected set; }
        public bool IsSuccess { get; protected set; }
        /// <summary>What the step produced (the typed result's Object), else null.</summary>
        public object Data { get; protected set; }

        public static AsyncResult GetFailed(string errMsg) => new AsyncResult { IsSuccess = false, ErrorMsg = errMsg };

        public static readonly AsyncResult Success = new AsyncResult { IsSuccess = true };

        /// <summary>A null result is false, so callers test a result directly.</summary>
        public static implicit operator bool(AsyncResult r) => r != null && r.IsSuccess;
    }

    public class AsyncResult<T> : AsyncResult
    {
        public T Object { get { return Data is T ? (T)Data : default(T); } }

        public static AsyncResult<T> GetSuccess(T obj) => new AsyncResult<T> { IsSuccess = true, Data = obj };

        public new static AsyncResult<T> GetFailed(string errMsg) => new AsyncResult<T> { IsSuccess = false, ErrorMsg = errMsg };

        public override string ToString()
        {
            return string.Format("Success:{0}, Object:{1}, ErrorMsg:{2}", IsSuccess, Object, ErrorMsg);
        }
    }
}
