/*
 * Decides and applies heat exchange for one owner's heat medium each step. TransferCheck rebuilds
 * transferHeats with one entry per hotter neighbouring medium. A heat source at a different
 * temperature replaces those entries; with neither a source nor a hotter neighbour, an air entry
 * is used. TransferHeats applies a single entry directly, or keeps those with the largest
 * temperature offset and applies each through operateProcessor, with opposite sign on a neighbour.
 * The list persists between the two calls, so TransferCheck must run first.
 */
using System.Collections.Generic;

namespace RalvoRo.ChemistryContainer
{
    class HeatTransferStategy
    {
        List<TransferHeat> transferHeats = new List<TransferHeat>();
        protected HeatMedium heatMedium;
        protected ReactionOwner owner;
        public HeatTransferStategy(ReactionOwner owner)
        {
            this.owner = owner;
            // The owner's heatMedium reference is taken once here and reused by every check.
            heatMedium = owner.heatMedium;
        }

        public void TransferCheck()
        {
            DoTransferCheck();
        }

        public void TransferHeats()
        {
            DoTransfer();
        }

        private void TemperatureCheck(HeatMedium otherHeatMedium)
        {
            if (null == otherHeatMedium)
                return;
            // Only neighbours hotter than this medium are queued, so every neighbour entry has a
            // positive offset and a false flag.
            var temperatureOffset = otherHeatMedium.Temperature - heatMedium.Temperature;
            if (!MathFormular.Approximate(temperatureOffset, 0) && 0 < temperatureOffset)
            {
                transferHeats.Add(new TransferHeat(false, otherHeatMedium.owner, temperatureOffset, otherHeatMedium.ReleaseHeat));
            }
        }

        private void DoTransferCheck()
        {
            transferHeats.Clear();

            // 容器和container之间传热
            foreach (var target in heatMedium.HeatMediums)
            {
                TemperatureCheck(target);
            }

            // 如果是冰袋的情况下，可以直接设置为冰袋模式下进行传热
            if(null!= heatMedium.HeatSource)
            {
                // A source at a different temperature discards all neighbour entries and becomes
                // the only entry. A source at about the same temperature keeps the neighbour
                // entries and skips the air case.
                var heatSourceOffset = heatMedium.HeatSource.Temperature - heatMedium.Temperature;
                if(!MathFormular.Approximate(heatSourceOffset, 0))
                {
                    transferHeats.Clear();
                    transferHeats.Add(new TransferHeat(true, null, heatSourceOffset, heatMedium.HeatSource.ReleaseHeat));
                    return;
                }
            }
            else
            {
                // Any hotter neighbour suppresses exchange with the air.
                if (0 < transferHeats.Count)
                    return;

                // 没有热源且没有其他传热对象时与空气进行传热
                var temperatureOffset = 25 - heatMedium.Temperature;
                if (MathFormular.Approximate(temperatureOffset, 0))
                    return;
                transferHeats.Add(new TransferHeat(true, null, temperatureOffset, 5));
            }
        }

        private void DoTransfer()
        {
            if (null == transferHeats || 0 >= transferHeats.Count)
                return;
            // One entry is applied directly; with several, only those sharing the largest offset
            // are applied, each with its full release rather than a share.
            if (1 == transferHeats.Count)
            {
                MediumTransferHeat(transferHeats[0]);
                return;
            }

            // 传热相对均衡化压强判定
            if (!TransOffsetPressureCheck())
                return;

            var transferCount = transferHeats.Count;
            if (1 == transferCount)
            {
                MediumTransferHeat(transferHeats[0]);
                return;
            }
            foreach (var data in transferHeats)
            {
                MediumTransferHeat(data);
            }
        }

        private bool TransOffsetPressureCheck()
        {
            if (null == transferHeats || 0 >= transferHeats.Count)
                return false;
            var result = true;
            // Same largest-offset filter as the drug strategy, on temperatureOffset: 30, 10, 30
            // keeps both 30 entries, while 30, 10 applies the 30 entry here and returns false.
            var maxOffsetPressure = transferHeats[0].temperatureOffset;
            foreach (var data in transferHeats)
            {
                if (data.temperatureOffset != maxOffsetPressure)
                {
                    maxOffsetPressure = System.Math.Max(maxOffsetPressure, data.temperatureOffset);
                    result = false;
                }
            }
            if (result)
                return true;

            var tempTransferHeats = transferHeats.FindAll((TransferHeat data) => data.temperatureOffset == maxOffsetPressure);
            if (null == tempTransferHeats || 0 >= tempTransferHeats.Count)
                return false;
            if (1 == tempTransferHeats.Count)
            {
                MediumTransferHeat(tempTransferHeats[0]);
                return false;
            }
            transferHeats = tempTransferHeats;
            return true;
        }


        private void MediumTransferHeat(TransferHeat transferHeat)
        {
            // The sign of the offset sets the direction and releaseHeat the amount, scaled by
            // TransferHeatSpeed; e.g. offset -15, release 5 and speed 2 give -10.
            var realRelaseHeat = (0 > transferHeat.temperatureOffset ? -1 : 1) * transferHeat.releaseHeat;
            if (MathFormular.Approximate(realRelaseHeat, 0))
                return;
            realRelaseHeat *= ChemistryContainerData.GetInstance().TransferHeatSpeed;

            if(null == transferHeat.owner)
            {
                // Source or air entries change only this owner, aiming at the source temperature,
                // or at 25 when there is no source.
                owner.operateProcessor?.OwnerSyncTransferHeat(realRelaseHeat, heatMedium.HeatSource?.Temperature ?? 25);
                return;
            }
            // The target is the midpoint, since offset = other - this makes other - offset/2 equal
            // (other + this)/2. E.g. 60 and 20 give 40, and the neighbour's target below is 20 +
            // 20 = 40 too.
            owner.operateProcessor?.OwnerSyncTransferHeat(realRelaseHeat, transferHeat.owner.heatMedium.Temperature - 0.5 * transferHeat.temperatureOffset);

            // The neighbour gets the opposite amount only if it has no heat source, or if its
            // source is colder than itself.
            if (null == transferHeat.owner.heatMedium.HeatSource)
            {
                transferHeat.owner.operateProcessor?.OwnerSyncTransferHeat(-realRelaseHeat, heatMedium.Temperature + 0.5 * transferHeat.temperatureOffset);
            }
            else if(transferHeat.owner.heatMedium.HeatSource.Temperature< transferHeat.owner.heatMedium.Temperature)
            {
                transferHeat.owner.operateProcessor?.OwnerSyncTransferHeat(-realRelaseHeat, heatMedium.Temperature + 0.5 * transferHeat.temperatureOffset);
            }
        }
    }
}
