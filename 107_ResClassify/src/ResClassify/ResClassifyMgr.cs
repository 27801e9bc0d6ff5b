/*
 * On each access, Instance returns the local-data or the service-data IFrontCategory, depending on
 * ResInfoConfig's offline-mode flag.
 */
namespace ResClassify
{
	public class ResClassifyMgr
	{
        public static IFrontCategory Instance
        {
            get
            {
                if (ResInfoConfig.Instance.IsOffLineMode())
                {
                    return ResClassifyLocalData.Instance;
                }
                else
                {
                    return ResClassifyServiceData.Instance;
                }
            }
        }

    }
}
