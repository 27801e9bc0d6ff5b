using System;
using System.Security.Cryptography;
using System.Text;

namespace JaldaRex
{
    /// <summary>
    /// The user centre's MAC signing (as VLAuthorization signs): a nonce "MILLIS:RANDOM", the mac
    /// Base64(HMAC-SHA256(macKey, nonce\nMETHOD\npath\nhost\n)) and the header MAC id="TOKEN",nonce="...",mac="...";
    /// and random check codes.
    /// </summary>
    public static class MathMethods
    {
        private const string Chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        private static readonly Random Random = new Random();
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>length random letters and digits.</summary>
        public static string GenerateCheckCode(int length)
        {
            var sb = new StringBuilder(length);
            lock (Random)
                for (int i = 0; i < length; i++) sb.Append(Chars[Random.Next(Chars.Length)]);
            return sb.ToString();
        }

        public static string GetNonce()
        {
            return (long)(DateTime.UtcNow - Epoch).TotalMilliseconds + ":" + GenerateCheckCode(8);
        }

        public static string Hmac(string macKey, string nonce, string method, string url, string host)
        {
            string text = nonce + "\n" + (method ?? "").ToUpperInvariant() + "\n" + url + "\n" + host + "\n";
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(macKey ?? "")))
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(text)));
        }

        /// <summary>The mac of METHOD path on host (the arguments in the registration messages' order).</summary>
        public static string EncryptMac(string macKey, string host, string path, string nonce, string method)
        {
            return Hmac(macKey, nonce, method, path, host);
        }

        public static string Authorization(string accessToken, string nonce, string mac)
        {
            return string.Format("MAC id=\"{0}\",nonce=\"{1}\",mac=\"{2}\"", accessToken, nonce, mac);
        }
    }
}
