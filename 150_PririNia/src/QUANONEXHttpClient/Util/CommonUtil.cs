/*
 * Returns a fresh random Guid as a string in its default hyphenated form.
 */
using System;

namespace PririNia.QUANONEXHttpClient.Util
{
    public static class CommonUtil
    {
        public static string GetGUID()
        {
            Guid guid = Guid.NewGuid();
            return Guid.NewGuid().ToString();
        }
    }
}
