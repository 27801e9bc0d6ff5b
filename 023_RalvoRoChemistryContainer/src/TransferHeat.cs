/*
 * Holds one heat exchange entry for an owner: whether it is a heat source, its temperature offset
 * and the heat a source releases. All values are fixed at construction.
 */
namespace RalvoRo.ChemistryContainer
{
    class TransferHeat
    {
        /*是否是出热源*/
        public bool isHeatSource { get; private set; }

        /*对应的owner*/
        public ReactionOwner owner { get; private set; }

        /*温度改变偏移值*/
        public double temperatureOffset { get; private set; }

        /*热源 释放的热量*/
        public double releaseHeat { get; private set; }

        public TransferHeat(bool isHeatSource, ReactionOwner owner, double temperatureOffset, double releaseHeat)
        {
            this.isHeatSource = isHeatSource;
            this.owner = owner;
            this.temperatureOffset = temperatureOffset;
            this.releaseHeat = releaseHeat;
        }
    }
}
