using System;
using System.Security.Cryptography;
using System.Text;

namespace PriviZo.Network
{
    /// <summary>
    /// The signing and ciphers of the user centre's protocol. A signed request carries
    /// <c>Authorization: MAC id="TOKEN",nonce="MILLIS:RANDOM",mac="BASE64"</c>, mac being
    /// Base64(HMAC-SHA256(macKey, nonce\nMETHOD\nurl\nhost\n)) over the path with its query and the host as named.
    /// </summary>
    public static class MathMethods
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private const string NonceChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        private static readonly Random s_Random = new Random();

        /// <summary>"MILLIS:RANDOM": the time in milliseconds since 1970 (UTC) and 8 random letters or digits.</summary>
        public static string GetNonce()
        {
            var sb = new StringBuilder();
            sb.Append((long)(DateTime.UtcNow - Epoch).TotalMilliseconds).Append(':');
            lock (s_Random)
                for (int i = 0; i < 8; i++) sb.Append(NonceChars[s_Random.Next(NonceChars.Length)]);
            return sb.ToString();
        }

        public static string Hmac(string macKey, string nonce, string method, string url, string host)
        {
            string text = nonce + "\n" + (method ?? "").ToUpperInvariant() + "\n" + url + "\n" + host + "\n";
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(macKey ?? "")))
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(text)));
        }

        public static string Authorization(string accessToken, string nonce, string mac)
        {
            return string.Format("MAC id=\"{0}\",nonce=\"{1}\",mac=\"{2}\"", accessToken, nonce, mac);
        }

        /// <summary>
        /// DES (CBC, PKCS7) of the UTF-8 text under the session key, Base64: the key and the IV are the key's first
        /// 8 bytes (UTF-8, padded with zeros).
        /// </summary>
        public static string EncryptDES(string text, string key)
        {
            var k = new byte[8];
            var kb = Encoding.UTF8.GetBytes(key ?? "");
            Array.Copy(kb, k, Math.Min(8, kb.Length));
            using (var des = DES.Create())
            using (var enc = des.CreateEncryptor(k, k))
            {
                var data = Encoding.UTF8.GetBytes(text ?? "");
                return Convert.ToBase64String(enc.TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>Lower-case hex MD5 of the UTF-8 text.</summary>
        public static string MD5Hex(string text)
        {
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (var b in md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? ""))) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
