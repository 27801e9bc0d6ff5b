/*
 * Parses a query string into a case-insensitive name/value collection. The public overload always
 * decodes. The private one walks the text once, splitting pairs at '&' and each pair at its first
 * '='. For "?a=1&b&c=x=y" the result is a="1", b="" and c="x=y". Decoding uses the given encoding,
 * or, when that is null, a choice between UTF-8 and GB2312 made in MyUrlDeCode.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Web;

namespace LoginModule
{
    /// <summary>
    /// Uri工具类
    /// </summary>
    public class UriUtil
    {
        /// <summary>
        /// 直接截取URL带有的QueryString
        /// </summary>
        /// <param name="queryString"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static NameValueCollection GetQueryString(string queryString, Encoding encoding)
        {
            return GetQueryString(queryString, encoding, true);
        }

        /// <summary>
        /// 直接截取URL带有的QueryString
        /// </summary>
        /// <param name="queryString"></param>
        /// <param name="encoding"></param>
        /// <param name="isEncoded"></param>
        /// <returns></returns>
        private static NameValueCollection GetQueryString(string queryString, Encoding encoding,
            bool isEncoded)
        {
            // Every '?' is removed, not only a leading one, so a '?' inside a value is removed
            // too.
            queryString = queryString.Replace("?", "");
            // Keys that differ only in case share one entry, and a later pair with the same name
            // overwrites an earlier one.
            NameValueCollection result = new NameValueCollection(
                StringComparer.OrdinalIgnoreCase);
            if (!String.IsNullOrEmpty(queryString))
            {
                int count = queryString.Length;
                // The inner loop stops with i on the '&' or at the end of the text, and the for
                // loop's i++ then steps past the '&' to the next pair.
                for (int i = 0; i < count; i++)
                {
                    int startIndex = i;
                    int index = -1;
                    while (i < count)
                    {
                        char item = queryString[i];
                        if (item == '=')
                        {
                            // Only the first '=' splits the pair; any later '=' stays in the
                            // value.
                            if (index < 0)
                            {
                                index = i;
                            }
                        }
                        else if (item == '&')
                        {
                            break;
                        }
                        i++;

                    }
                    string key = null;
                    string value = null;
                    if (index >= 0)
                    {
                        key = queryString.Substring(startIndex, index - startIndex);
                        // Length i - index - 1 takes the characters between the '=' and the '&' or
                        // the end of the text.
                        value = queryString.Substring(index + 1, (i - index) - 1);
                    }
                    else
                    {
                        // A pair without '=' leaves value null here.
                        key = queryString.Substring(startIndex, i - startIndex);
                    }
                    // Empty keys, as from "&&" or "=x", are skipped.
                    if (!string.IsNullOrEmpty(key))
                    {
                        string name = isEncoded ? MyUrlDeCode(key, encoding) : key;
                        result[name] = isEncoded ? MyUrlDeCode(value, encoding) : value;
                        if ((value == null) && (i == (count - 1)) && (queryString[i] == '&'))
                        {
                            result[name] = string.Empty;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// UrlDeCode
        /// </summary>
        /// <param name="str"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        private static string MyUrlDeCode(string str, Encoding encoding)
        {
            // Null or empty input decodes to "", so a name without '=' ends up with an empty
            // value.
            if (string.IsNullOrEmpty(str))
            {
                return "";
            }
            if (encoding == null)
            {
                // Decodes the upper-cased text as UTF-8 and encodes it back. If the round trip
                // reproduces the upper-cased input, the text is decoded as UTF-8, otherwise as
                // GB2312. Upper-casing both sides makes the comparison ignore hex-digit case.
                Encoding utf8 = Encoding.UTF8;
                //首先用utf-8进行解码                     
                string code = HttpUtility.UrlDecode(str.ToUpper(), utf8);
                //将已经解码的字符再次进行编码.
                string encode = HttpUtility.UrlEncode(code, utf8).ToUpper();
                encoding = str.ToUpper() == encode ? Encoding.UTF8 : Encoding.GetEncoding("gb2312");
            }
            return HttpUtility.UrlDecode(str, encoding);
        }

    }
}
