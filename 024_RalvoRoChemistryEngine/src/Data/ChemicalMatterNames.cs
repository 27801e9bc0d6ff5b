/*
 * Chinese and English display names in _CN and _EN pairs for gas, liquid, solid and powder
 * mixtures and for solutions; as const strings they are embedded in callers at compile time.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    // 混合物质 和 溶液 的 名称
    static class ChemicalMatterNames
    {
        public const string GAS_MIXTURE_CN = "气体";
        public const string GAS_MIXTURE_EN = "Gas";
        public const string LIQUID_MIXTURE_CN = "混合液体";
        public const string LIQUID_MIXTURE_EN = "Liquid Mixture";
        public const string LIQUID_SOLUTION_CN = "溶液";
        public const string LIQUID_SOLUTION_EN = "Solution";
        public const string SOLID_MIXTURE_CN = "混合固体";
        public const string SOLID_MIXTURE_EN = "Solid Mixture";
        public const string POWDER_MIXTURE_CN = "混合粉末";
        public const string POWDER_MIXTURE_EN = "Powder Mixture";
    }
}
