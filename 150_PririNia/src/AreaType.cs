/*
 * Region codes start at 1, so the default value 0 matches no member.
 */
namespace PririNia
{
    //区域类型
    public enum AreaType
    {
        China = 1,
        SoutheastAsia = 2,
        America = 3,
    }

}
