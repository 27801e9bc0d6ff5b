/*
 * Abstract base that holds a container's per-phase volume and mass totals and per-substance lookup
 * tables, which subclasses fill from engine data. A subclass calls Clear, then UpdateVolume for
 * each artifact, and fills the dictionaries keyed by material name plus phase. The getters read
 * those tables and return 0 for unknown keys. The position helpers scan DrugList for the bounds of
 * the liquid column. The virtual previous-frame hooks return null, false or 0 here, for subclasses
 * that do not track transfers.
 */
using System.Collections.Generic;
using RalvoRo.ChemistryEngine.Interface;
using RalvoRo.ChemistryEngine.Data;

namespace RalvoRo.ChemistryContainer
{
    internal abstract class DrugProcessor : BaseProcessor
    {
        public double GasVolume { get; protected set; }
        public double LiquidVolume { get; protected set; }
        public double SolidVolume { get; protected set; }

        public double GasMass { get; protected set; }
        public double LiquidMass { get; protected set; }
        public double SolidMass { get; protected set; }

        public List<string> DrugIDList { get; protected set; }

        /// <summary>
        /// Rebuilt on each refresh: UpdateVolume adds every liquid or solution artifact here, and
        /// Clear empties it.
        /// </summary>
        protected List<OwnerDrug> liquidDrugList = new List<OwnerDrug>();

        /// <summary>
        /// Cleared by Clear but not filled in this class; the position helpers below read it in
        /// list order.
        /// </summary>
        public List<OwnerDrug> DrugList = new List<OwnerDrug>();
        protected Dictionary<string, double> drugVolumeDic = new Dictionary<string, double>();
        protected Dictionary<string, double> drugMassDic = new Dictionary<string, double>();
        protected Dictionary<string, double> drugVolumePercentDic = new Dictionary<string, double>();

        protected DrugProcessor(ReactionOwner owner) : base(owner)
        {
            DrugIDList = new List<string>();
        }
                
        /// <summary>
        /// Stores the caller's list itself, so later changes the caller makes to it show up here.
        /// </summary>
        public void RecoverDrugID(List<string> DrugIDList)
        {
            this.DrugIDList = DrugIDList;
        }

        #region 药剂状态信息
        public abstract void UpdateEngineDrugData();
        public abstract void UpdateDrugDistribution();
        /// <summary>
        /// 更新容器内三态药剂体积值
        /// </summary>
        /// <param name="artifact"></param>
        protected void UpdateVolume(ArtifactComponent artifact)
        {
            // An artifact whose volume or mass is infinite or NaN is left out of the totals and
            // the liquid list. A subclass that also writes dictionary entries may still record it
            // there.
            if (double.IsInfinity(artifact.Volume) || double.IsNaN(artifact.Volume)
                    || double.IsInfinity(artifact.Mass) || double.IsNaN(artifact.Mass))
            {
                return;
            }

            if (PhysicalType.Gas == artifact.PhyType)
            {
                GasVolume += artifact.Volume;
                GasMass += artifact.Mass;
            }
            else if (PhysicalType.Liquid == artifact.PhyType || PhysicalType.Solution == artifact.PhyType)
            {
                //容器液柱药剂列表更新
                liquidDrugList.Add(new OwnerDrug(artifact));

                LiquidVolume += artifact.Volume;
                LiquidMass += artifact.Mass;
            }
            else if (PhysicalType.Solid == artifact.PhyType)
            {
                // Phase types other than gas, liquid, solution and solid are not counted in any
                // total.
                SolidVolume += artifact.Volume;
                SolidMass += artifact.Mass;
            }
        }
        /// <summary>
        /// 清空缓存数据
        /// </summary>
        protected void Clear()
        {
            drugVolumeDic.Clear();
            drugMassDic.Clear();
            drugVolumePercentDic.Clear();
            liquidDrugList.Clear();
            DrugList.Clear();
            // Resets every total so the next round of UpdateVolume calls sums from zero.
            LiquidMass = SolidMass = GasMass = SolidVolume = LiquidVolume = GasVolume = 0;
        }
        /// <summary>
        /// 获取药剂物质体积
        /// </summary>
        /// <param name="matNamePhyType">药剂物质名字+药剂物理态</param>
        /// <returns>药剂体积值</returns>
        public double GetArtifactVolume(string matNamePhyType)
        {
            double volume = 0;
            // TryGetValue leaves the out value at 0 on a miss, so an unknown name-plus-phase key
            // reads as no volume.
            drugVolumeDic.TryGetValue(matNamePhyType, out volume);

            return volume;
        }
        /// <summary>
        /// 获取药剂物质体积百分比
        /// </summary>
        /// <param name="matNamePhyType">药剂物质名字+药剂物理态</param>
        /// <returns>药剂体积百分比</returns>
        public double GetArtifactVolumePercent(string matNamePhyType)
        {
            double value = 0;
            drugVolumePercentDic.TryGetValue(matNamePhyType, out value);

            return value;
        }
        /// <summary>
        /// 获取药剂物质质量
        /// </summary>
        /// <param name="matNamePhyType">药剂物质名字+药剂物理态</param>
        /// <returns>药剂质量值</returns>
        public double GetArtifactMass(string matNamePhyType)
        {
            double mass = 0;
            drugMassDic.TryGetValue(matNamePhyType, out mass);

            return mass;
        }
        #endregion

        #region 外部模块调用
        /// <summary>
        /// 获取药剂液柱起始坐标
        /// </summary>
        /// <returns>药剂液柱起始坐标值</returns>
        public double GetLiquidStartPos()
        {
            int drugCount = DrugList.Count;
            // Returns the start of the first liquid entry in DrugList order, or 0 when the list
            // holds no liquid.
            for (int i = 0; i < drugCount; i++)
            {
                if(PhysicalType.Liquid == DrugList[i].PhyType)
                {
                    return DrugList[i].StartPos;
                }
            }

            return 0;
        }
        /// <summary>
        /// 获取药剂液柱结束坐标
        /// </summary>
        /// <returns>药剂液柱结束坐标值</returns>
        public double GetLiquidEndPos()
        {
            int drugCount = DrugList.Count;
            // Scans backwards so the end of the last liquid entry is returned.
            for (int i = drugCount - 1; i >= 0; i--)
            {
                if (PhysicalType.Liquid == DrugList[i].PhyType)
                {
                    return DrugList[i].EndPos;
                }
            }

            return 0;
        }
        /// <summary>
        /// 获取药剂结束坐标值
        /// </summary>
        /// <returns>药剂的结束坐标值</returns>
        public double GetDrugEndPos()
        {
            int count = DrugList.Count;
            if(0 >= count)
            {
                return 0;
            }

            // Uses the last entry whatever its phase, unlike GetLiquidEndPos.
            return DrugList[count - 1].EndPos;
        }
        /// <summary>
        /// 获取上一帧传输药剂
        /// </summary>
        /// <param name="transInChannel">容器传入通道</param>
        /// <param name="addDrugs">容器增加药剂</param>
        /// <param name="overVolume">溢出药剂</param>
        /// <returns>上一帧传输药剂</returns>
        public virtual List<OwnerDrug> GetPreTransOutDrugs(Channel transInChannel, List<OwnerDrug> addDrugs, double overVolume)
        {
            // Base default: returns no previous-frame drugs.
            return null;
        }
        /// <summary>
        /// 获取药剂液柱上一帧的坐标值
        /// </summary>
        /// <param name="transInChannel">容器传入通道</param>
        /// <param name="addDrugs">容器增加药剂</param>
        /// <param name="liquidStartPos">上一帧液柱起始坐标</param>
        /// <param name="liquidEndPos">上一帧液柱结束坐标</param>
        /// <param name="drugEndPos">上一帧药剂结束坐标</param>
        /// <returns></returns>
        public virtual bool GetPreDrugPos(Channel transInChannel, List<OwnerDrug> addDrugs, ref double liquidStartPos, ref double liquidEndPos, ref double drugEndPos)
        {
            // Base default: reports no previous-frame positions and leaves the ref arguments
            // unchanged.
            return false;
        }
        /// <summary>
        /// 获取连通器传输出去的流体体积
        /// </summary>
        /// <returns></returns>
        public virtual double GetTransOutVolume()
        {
            return 0;
        }
        #endregion
    }
}
