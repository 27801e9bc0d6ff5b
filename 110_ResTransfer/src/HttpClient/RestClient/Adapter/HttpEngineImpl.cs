/*
 * Two HTTP engine choices with fixed numeric values.
 */
namespace ResTransfer.HttpClient.RestClient.Adapter
{
    public enum HttpEngineImpl
    {
        BestHttp = 0,
        UnityWebRequest = 1,
    }
}
