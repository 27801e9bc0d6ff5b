using System;
using System.Net;

namespace JaldaRex
{
    /// <summary>Whether the room manager can be reached: a GET of its root answers (any HTTP status counts).</summary>
    public static class NetworkConnTest
    {
        public static string Url = "http://ppt-roommanager.example/";

        public static bool CheckServeStatus()
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(Url);
                request.Timeout = 5000;
                using (request.GetResponse()) return true;
            }
            catch (WebException e)
            {
                return e.Response != null;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
