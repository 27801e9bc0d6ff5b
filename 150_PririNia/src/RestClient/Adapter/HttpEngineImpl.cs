/*
 * Names the two HTTP backends; BestHttp, with value 0, is the default.
 */
namespace PririNia.RestClient.Adapter
{
    public enum HttpEngineImpl
    {
        BestHttp,
        UnityWebRequest,
    }
}
