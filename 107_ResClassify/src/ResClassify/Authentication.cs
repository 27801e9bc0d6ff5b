/*
 * Builds the request headers for JSON web calls and picks the Authorization value by a static
 * visitor flag. The overload that takes isVisitor and SetVisitorStatus are the only places that
 * set the flag. Because the flag is static and shared, every later getJsonHeader call uses
 * whichever value was set last.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VLAuthorization;

namespace ResClassify
{
    public class Authentication
    {
        private static bool mIsVisitor;

        /// <summary>
        /// Leaves mIsVisitor unchanged, so a visitor status set earlier stays in force.
        /// </summary>
        public static void InitAuthorization(string accessToken, string Mac, DateTime serverTime, DateTime clientTime)
        {
            Authorization.Instance.Init(accessToken, Mac, serverTime, clientTime);
        }

        public static void InitAuthorization(string accessToken, string Mac, DateTime serverTime, DateTime clientTime, bool isVisitor)
        {
            mIsVisitor = isVisitor;
            Authorization.Instance.Init(accessToken, Mac, serverTime, clientTime);
        }

        public static void SetVisitorStatus(bool isVistor)
        {
            mIsVisitor = isVistor;
        }

        public static Dictionary<string, string> getJsonHeader(string method, Uri uri)
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            // Only non-visitors get a signed header built from the method, the path with query,
            // and the host. Visitors get a fixed quoted token with an sdk prefix instead.
            if (!mIsVisitor)
            {
                headers.Add("Authorization", Authorization.Instance.GetAuthorization(method, uri.PathAndQuery, uri.Host));
            }
            else
            {
                StringBuilder strVisitor = new StringBuilder();
                strVisitor.Append("sdk ");
                strVisitor.Append('"');
                strVisitor.Append("<VISITOR_ACCESS_TOKEN>");
                strVisitor.Append('"');
                headers.Add("Authorization", strVisitor.ToString());
            }
            headers.Add("Accept", "application/json");
            headers.Add("Content-Type", "application/json");
            headers.Add("bysyskey", "<SYSTEM_KEY>");
            return headers;
        }
    }
}
