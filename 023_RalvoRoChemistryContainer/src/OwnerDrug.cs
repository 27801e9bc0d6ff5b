/*
 * Describes one drug portion held by an owner: id, volume, moles, density, physical type and name,
 * plus where its layer starts and ends and the resulting height. CompareTo orders portions by
 * descending density, so sorting a list puts the densest portion first. A third constructor
 * carries only a volume and a type.
 */
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Interface;
using System;

namespace RalvoRo.ChemistryContainer
{
    /// <summary>
    /// 属性下 药物体积和药物
    /// </summary>
    internal class OwnerDrug : IComparable<OwnerDrug>
    {
        /// <summary>
        /// 药物id
        /// </summary>
        public string ArtID { get;private set; }
        /// <summary>
        /// 药物体积
        /// </summary>
        public double Volume;
        /// <summary>
        /// 药物摩尔
        /// </summary>
        public double Mole { get; private set; }
        /// <summary>
        /// 药物密度
        /// </summary>
        public double Density { get; private set; }
        /// <summary>
        /// Layer bounds are set only through UpdateData, which also derives Height from them.
        /// </summary>
        public double StartPos{ get; private set; }
        public double EndPos { get; private set; }
        /// <summary>
        /// 药物体积对应高度
        /// </summary>
        public double Height { get; private set; }
        public PhysicalType PhyType { get; private set; }
        public string CnName { get; private set; }
        public int DrugIndex { get; private set; }

        internal OwnerDrug(ChemArtifactInfo art)
        {
            ArtID = art.ComponentId;
            Volume = art.Volume;
            Mole = art.Mole;
            Density = art.Density;
            PhyType = art.PhyType;
            CnName = art.CnName;            
        }
        internal OwnerDrug(ArtifactComponent art)
        {
            ArtID = art.ComponentID;
            Volume = art.Volume;
            Mole = art.Mole;
            Density = art.Density;
            PhyType = art.PhyType;
            CnName = art.CnName;
        }
        /// <summary>
        /// 热媒介或者容器负压泄漏使用
        /// </summary>
        /// <param name="volume">体积</param>
        /// <param name="type">液体 or 气体</param>
        internal OwnerDrug(double volume,PhysicalType type)
        {
            // Only volume and type are set; id, density and moles stay at their defaults.
            Volume = volume;
            PhyType = type;
        }
        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="StartPos"></param>
        /// <param name="EndPos"></param>
        internal void UpdateData(double StartPos,double EndPos)
        {
            if(this.StartPos!=StartPos)
            {
                this.StartPos = StartPos;
            }
            if (this.EndPos != EndPos)
            {
                this.EndPos = EndPos;
            }
            // Height is recomputed on every call, for example StartPos 2 and EndPos 5 give 3.
            Height = EndPos - StartPos;
        }
        public int CompareTo(OwnerDrug other)
        {
            // With densities 1.0 and 0.8, the 1.0 portion returns -1 and sorts ahead. Equal
            // densities compare as 0.
            if (Density == other.Density)
            {
                return 0;
            }
            else if (Density > other.Density)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }
    }
}
