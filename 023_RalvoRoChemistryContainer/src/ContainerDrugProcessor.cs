/*
 * Rebuilds a container's drug bookkeeping from the chemistry engine's artifacts and lays the
 * liquid drugs out as stacked layers. UpdateEngineDrugData clears the caches, adds each artifact
 * to the per-phase totals through the base UpdateVolume, and fills lookup tables keyed by material
 * name plus phase. UpdateDrugDistribution then sorts the liquid list gathered during that refresh
 * and gives each layer its start and end height. Distribution therefore depends on the engine data
 * being refreshed first.
 */
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Interface;

namespace RalvoRo.ChemistryContainer
{
    internal class ContainerDrugProcessor : DrugProcessor
    {
        private TransferContainer container;

        public ContainerDrugProcessor(ReactionOwner owner) : base(owner)
        {
            // The methods below use container without a null check, so the owner must be a
            // TransferContainer; any other owner type leaves this field null.
            container = owner as TransferContainer;
        }

        public override void UpdateDrugDistribution()
        {
            UpdateLiquidArtDistribution();
        }

        private void UpdateLiquidArtDistribution()
        {
            // Sorting fixes the order in which the layers stack; the ordering itself comes from
            // OwnerDrug's comparison.
            this.liquidDrugList.Sort();
            double overVolume = 0.0;
            double pos = 0.0;
            int num = liquidDrugList.Count;

            //更新液体药剂分布
            for (int i = 0; i < num; i++)
            {
                OwnerDrug drug = liquidDrugList[i];

                // Each layer ends at the liquid height for the cumulative volume up to and
                // including itself. For example, volumes 2 then 3 give a first layer from 0 to
                // height(2) and a second from height(2) to height(5).
                double curDepth = container.GetLiquidHeight(drug.Volume + overVolume, container.containerHeight);
                drug.UpdateData(pos, curDepth);

                pos = curDepth;
                overVolume += drug.Volume;
            }
        }

        #region 运行时数据更新接口
        public override void UpdateEngineDrugData()
        {
            // Clearing first makes the sums and dictionaries describe only the artifacts returned
            // by this call, not earlier ones.
            Clear();

            foreach (var item in container.EngineContainer.GetArtifacts())
            {
                ArtifactComponent artifact = item.Value;
                //更新固液气
                UpdateVolume(artifact);

                foreach (var info in artifact.MatterInfos)
                {
                    string key = info.matName;
                    // Solution matter is keyed as liquid so lookups by name plus liquid find it in
                    // the same place as plain liquids.
                    if(PhysicalType.Solution == artifact.PhyType)
                    {
                        key += ArtifactProperty.Liquid;
                    }
                    else
                    {
                        key += artifact.PhyType.ToString();
                    }

                    // If two artifacts give the same name-plus-phase key, the later one overwrites
                    // the earlier entries.
                    drugVolumePercentDic[key] = info.volumePercent;
                    drugVolumeDic[key] = artifact.Volume * info.volumePercent;
                    drugMassDic[key] = artifact.Mass * info.massPercent;
                }
            }

            // Near-zero totals are snapped to exactly zero, so rounding residue reads as an empty
            // phase in later zero comparisons.
            if (MathFormular.Approximate(GasVolume, 0))
            {
                GasVolume = 0;
            }
            if (MathFormular.Approximate(LiquidVolume, 0))
            {
                LiquidVolume = 0;
            }
        }

        public override void Close()
        {
            this.container = null;
            Clear();
        }
        #endregion
    }
}
