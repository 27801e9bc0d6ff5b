namespace PostProcessing.Common
{
    /// <summary>
    /// The outcome of an asynchronous step: success, or failure with a message. Tests as a bool.
    /// </summary>
    public class AsyncResult
    {
        public string ErrorMsg { get; protected set; }
        public bool IsSuccess { get; protected set; }

        public static readonly AsyncResult Success = new AsyncResult { IsSuccess = true };

        public static AsyncResult GetFailed(string errMsg)
        {
            return new AsyncResult { IsSuccess = false, ErrorMsg = errMsg };
        }

        public static implicit operator bool(AsyncResult r)
        {
            return r != null && r.IsSuccess;
        }
    }
}
