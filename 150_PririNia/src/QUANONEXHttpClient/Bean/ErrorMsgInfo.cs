/*
 * Exception that carries an error code, a url, message text and the parsed response error body.
 */
using System;
namespace PririNia.QUANONEXHttpClient.Bean
{
    [Serializable]
    public class ErrorMsgInfo : Exception
    {
        public string code;
        public string url;
        public string message;
        //返回的响应头信息
        public ResponseErrorMsgInfo responseErrorMsgInfo;
    }
}
