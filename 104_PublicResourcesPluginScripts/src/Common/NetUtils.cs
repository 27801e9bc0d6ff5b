/*
 * Asks Windows, through InternetGetConnectedState in wininet.dll, whether an Internet connection
 * is reported; the flags written into i are never read, so only the boolean result matters.
 */
using PublicResourcesPlugin.Scripts.Common;
using System.Runtime.InteropServices;

namespace PublicResourcesPlugin.Scripts.Common
{
    class NetUtils : SingleTon<NetUtils>
    {
        private string pingUrl = "www.baidu.com";
        private const int INTERNET_CONNECTION_MODEM = 1;
        private const int INTERNET_CONNECTION_LAN = 2;

        /// <summary>
        /// This binding resolves only on Windows; elsewhere the call fails with
        /// DllNotFoundException.
        /// </summary>
        [DllImport("winInet.dll")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);

        public bool IsNetworkConnected()
        {
            int i = 0;
            if (!InternetGetConnectedState(ref i, 0))
            {
                return false;
            }
            return true;
        }
    }
}
