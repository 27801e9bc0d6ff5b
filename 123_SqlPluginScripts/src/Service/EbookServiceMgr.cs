/*
 * Chooses which IEbookMarket implementation callers receive, the local one in offline mode,
 * otherwise the online one.
 */
using ResClassify;

namespace SqlPlugin.Scripts.Service
{
    public class EbookServiceMgr
    {
        public static IEbookMarket Instance
        {
            get
            {
                // Evaluated on every get, so a change of mode applies from the next access on.
                if (ResInfoConfig.Instance.IsOffLineMode())
                {
                    return EbookLocalService.Instance;
                }
                else
                {
                    return EbookOnlineService.Instance;
                }
            }
        }


    }
}
