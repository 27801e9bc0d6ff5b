// 创建于: 2020年03月02日 18:37
namespace RalvoRo.ChemistryEngine.Data
{
    /// <summary>
    /// 溶解性等级
    /// <solution>
    /// 溶解度 > 10 易溶
    /// 10 > 溶解度 > 1 可溶
    /// 1 > 溶解度 > 0.01 微溶
    /// 溶解度 &lt; 0.01 难溶
    /// </solution>
    /// </summary>

    public enum SolubilityLevel
    {
        /// <summary>
        /// 难溶
        /// </summary>
        Very_Poor = 1,
        /// <summary>
        /// 微溶
        /// </summary>
        Poor = 2,
        /// <summary>
        /// 可溶
        /// </summary>
        Able = 3,
        /// <summary>
        /// 易溶
        /// </summary>
        Easy = 4,
    };
}
