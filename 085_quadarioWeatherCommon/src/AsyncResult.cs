/*
 * Carries the outcome of an asynchronous operation: a success flag, an error message on failure
 * and, in the generic form, a payload. Values are built through the static factories because the
 * setters are not public. The implicit bool conversion lets a result be tested directly.
 */
namespace quadario.Weather.Common
{
    /// <summary>
    /// Class for Async Result Value
    /// </summary>
    public class AsyncResult
    {
        public string ErrorMsg { get; protected set; }
        public bool IsSuccess { get; protected set; }

        public static AsyncResult GetFailed(string errMsg) => new AsyncResult()
        {
            IsSuccess = false,
            ErrorMsg = errMsg
        };
        /// <summary>
        /// One shared instance is returned to every caller, so it holds no payload or message.
        /// </summary>
        public static AsyncResult Success = new AsyncResult() { IsSuccess = true };

        /// <summary>
        /// A null result counts as failure.
        /// </summary>
        public static implicit operator bool(AsyncResult r)
            => r != null ? r.IsSuccess : false;
    }
    /// <summary>
    /// Class for Async Result Value
    /// </summary>
    public class AsyncResult<T> : AsyncResult
    {
        public T Object { get; private set; }

        public static AsyncResult<T> GetSuccess(T obj) => new AsyncResult<T>()
        {
            IsSuccess = true,
            Object = obj
        };

        /// <summary>
        /// Returns the typed failure so callers expecting AsyncResult&lt;T&gt; get one with a
        /// default Object.
        /// </summary>
        public static AsyncResult<T> GetFailed(string errMsg) => new AsyncResult<T>()
        {
            IsSuccess = false,
            ErrorMsg = errMsg
        };

        public override string ToString()
        {
            return string.Format("Success:{0}, Object:{1}, ErrorMsg:{2}", IsSuccess, Object, ErrorMsg);
        }
    }
}
