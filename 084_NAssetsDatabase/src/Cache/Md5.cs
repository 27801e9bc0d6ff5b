/*
 * Compares two files by content: both must exist, each is hashed with MD5 into a lowercase hex
 * string, and the two strings are compared. NAssetCache uses this to decide whether a file already
 * copied into the cache holds the same bytes.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace NAssetsDatabase.Cache
{
    internal class Md5
    {
        public static bool IsFileSame(string file1, string file2)
        {
            // Both existence checks run before any hashing, so a missing file surfaces as
            // FileNotFoundException rather than as the wrapped hashing error.
            if (!File.Exists(file1))throw new FileNotFoundException("Md5 IsFileSame file not found, " + file1);
            if (!File.Exists(file2)) throw new FileNotFoundException("Md5 IsFileSame file not found, " + file2);
            string src = GetMD5HashFromFile(file1);
            string target = GetMD5HashFromFile(file2);
            return src.Equals(target);
        }

        private static string GetMD5HashFromFile(string fileName)
        {
            try
            {
                FileStream file = new FileStream(fileName, FileMode.Open);
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(file);
                file.Close();

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    // "x2" gives two lowercase hex digits per byte, so a 16-byte digest becomes a
                    // 32-character string, and equal strings mean equal digests.
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                // Any failure while opening or hashing is rethrown as a plain Exception that
                // carries only the original message.
                throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
            }
        }
    }
}
