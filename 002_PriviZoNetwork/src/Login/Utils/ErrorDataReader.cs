using BestHTTP;
using PriviZo.Network.Json;

namespace PriviZo.Network.Login.Utils
{
    /// <summary>The user centre's error answer of a failed request.</summary>
    public static class ErrorDataReader
    {
        /// <summary>The answer's ErrorData; with no answer, one whose code is the request's state.</summary>
        public static ErrorData Read(HTTPRequest request)
        {
            if (request.Response == null) return new ErrorData { code = request.State.ToString() };
            return JsonConvert.ToObject<ErrorData>(request.Response.DataAsText) ?? new ErrorData { code = request.Response.StatusCode.ToString() };
        }
    }
}
