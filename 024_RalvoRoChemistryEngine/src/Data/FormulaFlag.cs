// 创建于: 2020年05月19日 18:15

namespace RalvoRo.ChemistryEngine.Data
{
    /// <summary>
    /// Only Ordinary is numbered. The rest take 1 to 4 in order, so inserting a member shifts them.
    /// </summary>
    public enum FormulaFlag
    {
        /// <summary>
        /// 普通
        /// </summary>
        Ordinary = 0,
        /// <summary>
        /// 通常可逆
        /// </summary>
        PositiveReversible,
        /// <summary>
        /// 通电可逆
        /// </summary>
        NegativeReversible,
        /// <summary>
        /// 产电
        /// </summary>
        Electrogenic,
        /// <summary>
        /// 通电
        /// </summary>
        Electrolytic,
    };
}
