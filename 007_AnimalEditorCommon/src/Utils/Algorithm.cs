/*
 * Hashes a password with a fixed salt appended, using MD5 over ISO-8859-1 (code page 28591) bytes,
 * and returns the 16-byte digest as 32 lowercase hex characters.
 */
using System.Text;
using System.Security.Cryptography;

namespace AnimalEditor.Common.Utils
{
    public static class Algorithm
    {
        public static string EncryptPassword(string password)
        {
            string target = password + "<PASSWORD_SALT>";
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] data = Encoding.GetEncoding(28591).GetBytes(target);
            return ToHex(md5.ComputeHash(data));
        }

        static string ToHex(byte[] bytes)
        {
            byte b;
            char[] chrResult = new char[bytes.Length * 2];
            for (int i = 0, j = 0; i < bytes.Length; i++, j = j + 2)
            {
                b = (byte)(bytes[i] >> 4);

                // Adding 0x37 and 0x20 maps nibbles 10 to 15 onto 'a' to 'f', while 0 to 9 map
                // onto '0' to '9'; byte 0xAF thus yields "af".
                chrResult[j] = (char)(b > 9 ? b + 0x37 + 0x20 : b + 0x30);


                b = (byte)(bytes[i] & 0x0F);

                chrResult[j + 1] = (char)(b > 9 ? b + 0x37 + 0x20 : b + 0x30);
            }
            return new string(chrResult);
        }

    }

}
