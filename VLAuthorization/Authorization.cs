// Company library VLAuthorization, written from its callers (031, 081, 107, 150, 151, 157): signs a request
// with the user's MAC token. It signs only: whether the signature is accepted is the server's business.
using System;
using System.Security.Cryptography;
using System.Text;

namespace VLAuthorization
{
    /// <summary>
    /// The process-wide signer. Init keeps the token, its MAC key and the skew between the server's clock and
    /// this machine's; GetAuthorization gives the value of the Authorization header of one request:
    /// <c>MAC id="TOKEN",nonce="MILLIS:RANDOM",mac="BASE64"</c>, where MILLIS is the server's time in
    /// milliseconds since 1970 (UTC) and mac is Base64(HMAC-SHA256(macKey, nonce\nMETHOD\npath?query\nhost\n)).
    /// </summary>
    public class Authorization
    {
        private static readonly Authorization s_Instance = new Authorization();
        public static Authorization Instance { get { return s_Instance; } }

        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private const string NonceChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        private readonly Random _random = new Random();

        private string _accessToken = "";
        private string _macKey = "";
        private TimeSpan _skew = TimeSpan.Zero;

        /// <summary>
        /// serverTime and clientTime are the two clocks read at the same moment (the sign-in answer's server time
        /// and the local time then): later nonces carry the server's time.
        /// </summary>
        public void Init(string accessToken, string macKey, DateTime serverTime, DateTime clientTime)
        {
            lock (this)
            {
                _accessToken = accessToken ?? "";
                _macKey = macKey ?? "";
                _skew = serverTime.ToUniversalTime() - clientTime.ToUniversalTime();
            }
        }

        /// <summary>The header value for METHOD url (path and query) on host, with a fresh nonce.</summary>
        public string GetAuthorization(string method, string url, string host)
        {
            string token, key;
            TimeSpan skew;
            lock (this)
            {
                token = _accessToken;
                key = _macKey;
                skew = _skew;
            }
            string nonce = NewNonce(DateTime.UtcNow + skew);
            return string.Format("MAC id=\"{0}\",nonce=\"{1}\",mac=\"{2}\"", token, nonce, Mac(key, nonce, method, url, host));
        }

        /// <summary>Base64(HMAC-SHA256(key, nonce\nMETHOD\nurl\nhost\n)); the method is upper-cased.</summary>
        internal static string Mac(string macKey, string nonce, string method, string url, string host)
        {
            string text = nonce + "\n" + (method ?? "").ToUpperInvariant() + "\n" + url + "\n" + host + "\n";
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(macKey ?? "")))
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(text)));
        }

        private string NewNonce(DateTime utcNow)
        {
            var sb = new StringBuilder();
            sb.Append((long)(utcNow - Epoch).TotalMilliseconds).Append(':');
            lock (_random)
                for (int i = 0; i < 8; i++) sb.Append(NonceChars[_random.Next(NonceChars.Length)]);
            return sb.ToString();
        }
    }
}
