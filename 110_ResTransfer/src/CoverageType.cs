/*
 * Holds two coverage path constants, the second extending the first with OWNER.
 */
namespace ResTransfer
{
    public class CoverageType
    {
        public const string ORG_ND = "Org/nd/";
        public const string ORG_ND_OWNER = "Org/nd/OWNER";
    }

}
