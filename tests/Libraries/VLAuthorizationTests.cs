using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using VLAuthorization;
using Xunit;

namespace Tests.Libraries
{
    public class VLAuthorizationTests
    {
        /// <summary>
        /// The header names the token, carries a nonce stamped with the server's clock, and its mac is the HMAC-SHA256,
        /// under the MAC key, of nonce, upper-cased method, path with query and host; each call takes a new nonce.
        /// </summary>
        [Fact]
        public void SignsMethodPathAndHostWithTheMacKeyAndAServerTimeNonce()
        {
            DateTime now = DateTime.Now;
            Authorization.Instance.Init("token-1", "mac-key", now.AddHours(1), now);

            string header = Authorization.Instance.GetAuthorization("post", "/v0.1/items?id=7", "res.example");

            Match m = Regex.Match(header, "^MAC id=\"([^\"]*)\",nonce=\"([^\"]*)\",mac=\"([^\"]*)\"$");
            Assert.True(m.Success, header);
            Assert.Equal("token-1", m.Groups[1].Value);
            string nonce = m.Groups[2].Value;
            string expected;
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes("mac-key")))
                expected = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(nonce + "\nPOST\n/v0.1/items?id=7\nres.example\n")));
            Assert.Equal(expected, m.Groups[3].Value);

            long millis = long.Parse(nonce.Split(':')[0]);
            DateTime stamped = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(millis);
            Assert.InRange((stamped - DateTime.UtcNow.AddHours(1)).TotalSeconds, -60, 60);

            string again = Authorization.Instance.GetAuthorization("post", "/v0.1/items?id=7", "res.example");
            Assert.NotEqual(nonce, Regex.Match(again, "nonce=\"([^\"]*)\"").Groups[1].Value);
        }
    }
}
