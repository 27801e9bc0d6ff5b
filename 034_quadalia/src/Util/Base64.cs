/*
 * Converts strings to and from Base64 through UTF-8 bytes. Conversion errors are logged and return
 * an empty string instead of being thrown.
 */
using System;
using System.Text;
using quadalia.Log;

namespace quadalia.Util
{
    public sealed class Base64
    {
        public static string Encode(string source)
        {
			var encodeStr = "";
			var bytes = Encoding.UTF8.GetBytes(source);
			try
			{
				encodeStr = Convert.ToBase64String(bytes);
			}
			catch (System.Exception e)
			{
				LogMgr.Instance.DebugError("Encode error , e : " + e);
			}

            return encodeStr;
        }
        public static string Decode(string encodeStr)
        {
			var decodeStr = "";
			try
			{
				// Input that is not valid Base64 throws here and ends up as an empty result.
				var bytes = Convert.FromBase64String(encodeStr);
				decodeStr = Encoding.UTF8.GetString(bytes);
			}
			catch (System.Exception e)
			{
				LogMgr.Instance.DebugError("Decode error , e : " + e);
			}

			return decodeStr;
        }
    }
}
