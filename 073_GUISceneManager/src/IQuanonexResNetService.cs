/*
 * Contract for paged resource list queries, filtered by lifecycle status and optional keywords.
 */
using ResTransfer;

namespace GUISceneManager
{
    public interface IQuanonexResNetService
    {
        void Query(ResLifeCycleStatus resStatus,int index, int pageSize, GetResListFinished finished, string keyWords = "");
    }
}
