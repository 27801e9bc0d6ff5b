using UnityEngine;
namespace RalvoRo.ForceEngine
{
    /// <summary>
    /// 摩擦材料类型
    /// </summary>
    public enum FrictionMaterialType
    {
        /// <summary>
        /// 木质桌面
        /// </summary>
        MuZhi = 0,
        /// <summary>
        /// 钢桌面
        /// </summary>
        GangCai,
        /// <summary>
        /// 铁质桌面
        /// </summary>
        TieZhi,
        /// <summary>
        /// 棉布桌面
        /// </summary>
        MianBu,
        /// <summary>
        /// 塑料桌面
        /// </summary>
        SuLiao,
        /// <summary>
        /// 帆布桌面
        /// </summary>
        FanBu,
        /// <summary>
        /// 气面
        /// </summary>
        QiMian,
        /// <summary>
        /// 空气
        /// </summary>
        Air
    }

    /// <summary>
    /// 摩擦参数
    /// </summary>
    internal struct FrictionParams
    {
        //静摩擦系数
        public float static_friction;

        //动摩擦系数
        public float dynamic_friction;

        //阻力系数
        public float drag;
    }

    /// <summary>
    /// 反弹材料类型
    /// </summary>
    public enum BounceMaterialType
    {
        /// <summary>
        /// Values are implicit from 0 upward, so order must be kept.
        /// </summary>
        Kong = 0,
        TanSheQi,
        ZhuangZhen,
        /// <summary>
        /// 橡皮
        /// </summary>
        XiangPiNi
    }

    /// <summary>
    /// 反弹参数
    /// </summary>
    internal struct BounceParams
    {
        //反弹系数
        public float bounciness;
    }
}
