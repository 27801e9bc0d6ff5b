/*
 * Filled from ClassifyValueConfig.json by ClassifyValueMgr; each field holds one configured
 * category value.
 */
namespace PublicResourcesPlugin.Scripts.Common.Mobile
{
    public class ClassifyKeyValue
    {
        public string _NormalValue;
        public string _GuessYouLikeValue;
        public string _SystemValue;

        public string _RecommendedForYouValue;
    }
}
