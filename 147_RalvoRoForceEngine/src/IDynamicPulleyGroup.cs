/*
 * A movable pulley group that also reports its total mass.
 */
namespace RalvoRo.ForceEngine
{
    public interface IDynamicPulleyGroup : IPulleyGroup, IMove
    {
        /// <summary>
        /// 滑轮组总质量
        /// </summary>
        float TotalMass { get; }

    }
}
