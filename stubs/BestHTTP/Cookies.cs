// Stand-in for the BestHTTP library, written from its callers: the cookie store. Cookies that answers set are
// kept for the process and sent again with later requests to the same site, as the library does by default.
using System.Net;

namespace BestHTTP.Cookies
{
    public static class CookieJar
    {
        internal static readonly CookieContainer Container = new CookieContainer();
    }
}
