/*
 * A single GET that fetches the client version log for a given version and file type.
 */
using Retrofit.Methods;
using Retrofit.Parameters;
using UniRx;

namespace ResClassify.Api
{
    public interface IUpdateLogApi
    {
        [Get("/v1.0/client_version_logs")]
        IObservable<UpdateLogLawItem> GetUpdateLogLaw([Query("version")] string version, [Query("file_type")] string type);
    }
}
