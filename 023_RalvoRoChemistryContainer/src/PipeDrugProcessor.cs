/*
 * Keeps a transfer pipe's drugs as an ordered run of segments along its length and predicts what
 * added drugs would do to it. UpdateEngineDrugData rebuilds DrugList from the engine using
 * DrugIDList, packs the liquids into one contiguous block, asks the engine to merge each run of
 * neighbouring drugs of the same physical type, then rebuilds again. UpdateDrugDistribution turns
 * each drug's volume into start and end positions. The pipe's pressure and transfer processors
 * read those positions through GetPreDrugPos, GetPreTransOutDrugs and GetTransOutVolume. DrugList,
 * DrugIDList and the volume totals are inherited from DrugProcessor.
 */
using System;
using System.Collections.Generic;
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Interface;

namespace RalvoRo.ChemistryContainer
{
    internal class PipeDrugProcessor : DrugProcessor
    {
        #region Fileds
        /// <summary>
        /// This is the owner cast to TransferPipe. It is null when the owner is not a pipe, and
        /// Close also resets it to null.
        /// </summary>
        private TransferPipe pipe;
        /// <summary>
        /// Scratch buffer for the current run of same-type IDs; every path through SyncMixDrugs
        /// empties it.
        /// </summary>
        private readonly List<string> mixDrugsID = new List<string>();
        /// <summary>
        /// A single reused list: each call to GetPreTransOutDrugs clears it and returns the same
        /// instance.
        /// </summary>
        private readonly List<OwnerDrug> transOutDrugs = new List<OwnerDrug>();
        #endregion

        #region Function

        public PipeDrugProcessor(ReactionOwner owner)
            : base(owner)
        {
            pipe = owner as TransferPipe;
            DrugIDList = new List<string>();
        }
        public override void UpdateDrugDistribution()
        {
            // Segments are laid end to end from position 0 in DrugList order. For example, drugs
            // whose lengths are 2 and 3 get 0–2 and 2–5.
            var total = 0.0;
            var count = DrugList.Count;
            for (var i = 0; i < count; i++)
            {
                var length = pipe.GetDrugLength(DrugList[i].Volume);
                DrugList[i].UpdateData(total, length + total);
                total += length;
            }
        }

        /// <summary>
        /// Order matters. The first UpdateDrug loads the current artifacts, SortDrug groups the
        /// liquids, and MixDrug merges neighbouring same-type drugs and drops the absorbed IDs. The
        /// second UpdateDrug then reloads volumes from the surviving IDs.
        /// </summary>
        public override void UpdateEngineDrugData()
        {
            this.UpdateDrug();
            this.SortDrug();
            this.MixDrug();
            this.UpdateDrug();
        }

        private void UpdateDrug()
        {
            this.Clear();
            var count = DrugIDList.Count;
            for (var i = 0; i < count; i++)
            {
                // IDs with no artifact in the engine are skipped here but stay in DrugIDList.
                var drug = pipe.EngineContainer.GetArtifact(DrugIDList[i]);
                if (drug != null)
                {
                    DrugList.Add(new OwnerDrug(drug));
                    UpdateVolume(drug);
                }
            }
            // Near-zero totals are snapped to exactly 0 so that floating-point residue does not
            // count as volume.
            if (MathFormular.Approximate(this.GasVolume, 0))
                this.GasVolume = 0;
            if (MathFormular.Approximate(this.LiquidVolume, 0))
                this.LiquidVolume = 0;
        }

        private void SortDrug()
        {
            var count = DrugList.Count;
            if (0 >= count)
                return;
            // index marks the last slot of the liquid block. The first liquid sets it, a liquid
            // directly after it extends it, and a liquid further on is moved to index+1. For
            // example, [Gas, Liquid, Gas, Liquid] becomes [Gas, Liquid, Liquid, Gas]. Only
            // DrugList is reordered, and non-liquids keep their relative order.
            var index = -1;
            for (var i = 0; i < count; i++)
            {
                if (PhysicalType.Liquid == DrugList[i].PhyType)
                {
                    if (-1 != index)
                    {
                        if (i == index + 1)
                            index = i;
                        else
                        {
                            var drug = DrugList[i];
                            DrugList.RemoveAt(i);
                            DrugList.Insert(++index, drug);
                        }
                    }
                    else
                        index = i;
                }
            }
        }

        private void MixDrug()
        {
            this.mixDrugsID.Clear();
            var count = DrugList.Count;
            if (0 >= count)
                return;
            // Collects runs of equal physical type and flushes each one on a type change and at
            // the end. For example, [L, L, G, G, G] sends {L, L} and then {G, G, G}.
            var type = DrugList[0].PhyType;
            for (int i = 0; i < count; i++)
            {
                if (type == DrugList[i].PhyType)
                    mixDrugsID.Add(DrugList[i].ArtID);
                else
                {
                    this.SyncMixDrugs();
                    type = DrugList[i].PhyType;
                    mixDrugsID.Add(DrugList[i].ArtID);
                }
            }
            this.SyncMixDrugs();
        }

        private void SyncMixDrugs()
        {
            // A run of zero or one drug needs no merge.
            if (1 >= mixDrugsID.Count)
            {
                this.mixDrugsID.Clear();
                return;
            }
            var ret = pipe.EngineContainer?.SyncMixDrugs(mixDrugsID) ?? false;
            if (!ret)
            {
                Logger.ErrorLog("Engine Sync Mix Drugs Failed");
                this.mixDrugsID.Clear();
                return;
            }
            // After a successful merge, only the first ID of the run stays in DrugIDList; the rest
            // are removed from the end back to index 1.
            for (var i = this.mixDrugsID.Count - 1; i >= 1; i--)
            {
                this.DrugIDList.Remove(mixDrugsID[i]);
            }
            this.mixDrugsID.Clear();
        }

        public override List<OwnerDrug> GetPreTransOutDrugs(Channel transInChannel, List<OwnerDrug> addDrugs, double overVolume)
        {
            // Nothing can spill when there is no excess volume or when the channel does not belong
            // to this pipe.
            if (0 >= overVolume || !pipe.internal_channels.ContainsValue(transInChannel))
                return DataHelper.NULL_LIST_OWNERDRUG;
            transOutDrugs.Clear();
            // Entering at the start pushes contents toward the end, so spill is taken from the
            // last drugs first. Entering at the end takes from the front. While overVolume stays
            // positive, the added drugs themselves spill in order. For example, with existing [A
            // 1, B 2], overVolume 4 and entry at the start, B 2 and A 1 go whole, and then 1 comes
            // from the first added drug.
            if (pipe.startChannel == transInChannel)
            {
                for (var i = this.DrugList.Count - 1; i >= 0; i--)
                {
                    if (this.DrugList[i].Volume > overVolume)
                    {
                        transOutDrugs.Add(new OwnerDrug(overVolume, this.DrugList[i].PhyType));
                        break;
                    }
                    transOutDrugs.Add(new OwnerDrug(this.DrugList[i].Volume, this.DrugList[i].PhyType));
                    overVolume -= this.DrugList[i].Volume;
                }
            }
            if (pipe.endChannel == transInChannel)
            {
                for (int i = 0, count = this.DrugList.Count; i < count; i++)
                {
                    if (this.DrugList[i].Volume > overVolume)
                    {
                        transOutDrugs.Add(new OwnerDrug(overVolume, this.DrugList[i].PhyType));
                        break;
                    }
                    transOutDrugs.Add(new OwnerDrug(this.DrugList[i].Volume, this.DrugList[i].PhyType));
                    overVolume -= this.DrugList[i].Volume;
                }
            }
            if (overVolume > 0)
            {
                for (int i = 0, count = addDrugs.Count; i < count; i++)
                {
                    if (addDrugs[i].Volume > overVolume)
                    {
                        transOutDrugs.Add(new OwnerDrug(overVolume, addDrugs[i].PhyType));
                        break;
                    }
                    transOutDrugs.Add(new OwnerDrug(addDrugs[i].Volume, addDrugs[i].PhyType));
                    overVolume -= addDrugs[i].Volume;
                }
            }
            return transOutDrugs;
        }

        public override bool GetPreDrugPos(Channel transInChannel, List<OwnerDrug> addDrugs, ref double liquidStartPos, ref double liquidEndPos, ref double drugEndPos)
        {
            // The out values hold the current positions even when false is returned for a foreign
            // channel.
            liquidStartPos = this.GetLiquidStartPos();
            liquidEndPos = this.GetLiquidEndPos();
            drugEndPos = this.GetDrugEndPos();

            if (!pipe.internal_channels.ContainsValue(transInChannel))
                return false;
            if (pipe.startChannel == transInChannel)
            {
                foreach (var drug in addDrugs)
                {
                    if (PhysicalType.Liquid == drug.PhyType)
                        liquidStartPos -= pipe.GetDrugLength(drug.Volume);
                    drugEndPos += pipe.GetDrugLength(drug.Volume);
                }
                // Added liquid at the start can push the computed start below 0; the whole column
                // then shifts up. For example, a start of 1 with 3 added becomes -2, so the end
                // moves +2 and the start becomes 0.
                if (0 > liquidStartPos)
                {
                    liquidEndPos -= liquidStartPos;
                    liquidStartPos = 0;
                }
            }

            if (pipe.endChannel == transInChannel)
            {
                foreach (var drug in addDrugs)
                {
                    if (PhysicalType.Liquid == drug.PhyType)
                        liquidEndPos += pipe.GetDrugLength(drug.Volume);
                    drugEndPos += pipe.GetDrugLength(drug.Volume);
                }
            }
            return true;
        }

        public override double GetTransOutVolume()
        {
            if (DrugList?.Count > 0)
            {
                // Excess length times cross-section, relying on EndPos from
                // UpdateDrugDistribution. For example, a length of 10, an area of 0.5 and a last
                // end of 12 give 1.0.
                var overLength = DrugList[DrugList.Count - 1].EndPos - pipe.length;
                if (0 < overLength)
                    return pipe.area * overLength;
            }
            return 0;
        }

        public override void Close()
        {
            this.pipe = null;
            this.mixDrugsID.Clear();
            this.Clear();
        }
        #endregion
    }
}
