/*
 * The three area names, each string equal to its constant name.
 */
namespace LoginModule
{
    internal class AreaTypeConfig
    {
        public const string China = "China";
        public const string SoutheastAsia = "SoutheastAsia";
        public const string America = "America";
    }
}
