namespace RalvoRo.ChemistryEngine.Common
{
    /// <summary>
    /// Temperatures are in Celsius, except TEMPERATURE_NORMAL_REL, which is in kelvin (25 + 273.15
    /// = 298.15). NORMAL_PRESSURE is in kPa. The InChi strings carry no "InChI=" prefix, so they
    /// match the inChi keys used in data lookups. RedLitmusInChi is LitmusInChi with a suffix, so
    /// the two stay separate keys. AVOGADRO_CONSTANT is rounded to three significant figures.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// 仿真时间步长 /s
        /// </summary>
        public const double REACTION_TIMESTEP = 0.06;

        /// <summary>
        /// 常温（25℃）
        /// </summary>
        public const double TEMPERATURE_NORMAL = 25;
        /// <summary>
        /// 常温（25℃）/ K 
        /// </summary>
        public const double TEMPERATURE_NORMAL_REL = 298.15;
        /// <summary>
        /// 绝对0度
        /// </summary>
        public const double TEMPERATURE_ABSOLUTE_ZERO = -273.15;

        /// <summary>
        /// 标准大气压
        /// </summary>
        public const double NORMAL_PRESSURE = 101.325;
        /// <summary>
        /// 一般光照强度 lux == lm/m2 
        /// </summary>
        public const double NORMAL_LIGHT_POWER = 300;

        /// <summary>元电荷</summary>
        public const double ELEMENTARY_CHARGE = 1.60217733e-19;

        /// <summary>阿伏伽德罗常数</summary>
        public const double AVOGADRO_CONSTANT = 6.02e23;

        /// <summary>
        /// 水的化学式
        /// </summary>
        public const string WaterInChi = "1S/H2O/h1H2";

        /// <summary>
        /// 汽油的化学式
        /// </summary>
        public const string PetrolInChi = "1S/C8H16/c1-2-4-6-8-7-5-3-1/h1-8H2";

        /// <summary>
        /// 酒精的化学式
        /// </summary>
        public const string EthanolInChi = "1S/C2H6O/c1-2-3/h3H,2H2,1H3";

        /// <summary>
        /// 石蕊溶液化学式
        /// </summary>
        public const string LitmusInChi = "1S/C7H7NO4/c1-4-2-6(9)7(10)3-5(4)8(11)12/h2-3,9-10H,1H3";

        /// <summary>
        /// 酚酞溶液化学式
        /// </summary>
        public const string PhenolphthaleinInChi = "1S/C20H14O4/c21-15-9-5-13(6-10-15)20(14-7-11-16(22)12-8-14)18-4-2-1-3-17(18)19(23)24-20/h1-12,21-22H";

        /// <summary>
        /// 淀粉碘化钾化学式
        /// </summary>
        public const string StarchIodideInChi = "1S/KIC6H10O5";

        /// <summary>
        /// PH试纸化学式
        /// </summary>
        public const string PHPaperInChi = "1S/C21H20Br2NO4S";

        /// <summary>
        /// 红色石蕊试纸化学式
        /// </summary>
        public const string RedLitmusInChi = "1S/C7H7NO4/c1-4-2-6(9)7(10)3-5(4)8(11)12/h2-3,9-10H,1H3Red";

        /// <summary>
        /// 氢离子化学式
        /// </summary>
        public const string HydrogenIonFormula = "H+";

        /// <summary>
        /// 氢氧根离子化学式
        /// </summary>
        public const string HydroxylIonFormula = "OH-";

        /// <summary>
        /// 默认Ph(中性的值)
        /// </summary>
        public const double DefaultPH = 7;
    }
}
