namespace RalvoRo.ChemistryEngine.Common
{
    /// <summary>
    /// 多项式点位
    /// </summary>
    public enum PolynomialType
    {
        /// <summary>
        /// None is 0 and every other value equals its order, so casting to int gives the order.
        /// </summary>
        None = 0,
        /// <summary>
        /// 一阶 起点
        /// </summary>
        Poly_1 = 1,
        /// <summary>
        /// 二阶 中点
        /// </summary>
        Poly_2 = 2,
        /// <summary>
        /// 三阶 终点
        /// </summary>
        Poly_3 = 3,
        /// <summary>
        /// 四阶 未定义
        /// </summary>
        Poly_4 = 4,
        /// <summary>
        /// 五阶 未定义
        /// </summary>
        Poly_5 = 5
    }
}
