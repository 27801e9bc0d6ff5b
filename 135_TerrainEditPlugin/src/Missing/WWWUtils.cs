using UnityEngine;

namespace TerrainCommon
{
    /// <summary>Requests of the terrain tools to remote services.</summary>
    public static class WWWUtils
    {
        /// <summary>A GET of url (started at once; yield it to wait).</summary>
        public static WWW CreateRemoteRequest(string url)
        {
            return new WWW(url);
        }
    }
}
