/*
 * Serializable snapshot of an artifact and the matters it holds, with IsSame comparing two
 * snapshots field by field. Names and types must match exactly, mole and cover amounts count as
 * equal when they differ by less than 1e-06, and the matters arrays are compared without regard to
 * order.
 */
using LitJson;
using RalvoRo.ChemistryEngine.Data;
using System;

namespace RalvoRo.ChemistryEngine.Interface
{
    [Serializable]
    public class ChemArtifactRecord
    {
        [Serializable]
        public class ChemMatterRecord
        {
            public string inChi;
            public PhysicalType phyType;       // the physical type of the matter in the artifact
            public double mole;
            public int layer;
            public double cover;

            public ChemMatterRecord()
            {
                
            }

            /// <summary>
            /// Mole and cover use an absolute tolerance: moles of 1.0 and 1.0000005 differ by
            /// 5e-07, so they match.
            /// </summary>
            internal bool IsSame(ChemMatterRecord matterRecord)
            {
                return this.inChi == matterRecord.inChi
                    && this.phyType == matterRecord.phyType
                    && Math.Abs(this.mole - matterRecord.mole) < 1e-06
                    && this.layer == matterRecord.layer
                    && Math.Abs(this.cover - matterRecord.cover) < 1e-06;
            }
        }
        public string guid;
        public string cnName;
        public string enName;
        public ArtifactType artType;
        public ShapeType shType;
        public ChemMatterRecord[] matters;

        internal bool IsSame(ChemArtifactRecord artifactRecord)
        {
            // Both matters arrays must be non-null, since their lengths are read here.
            if (this.guid != artifactRecord.guid || 
                this.cnName != artifactRecord.cnName ||
                this.enName != artifactRecord.enName ||
                this.artType != artifactRecord.artType ||
                this.shType != artifactRecord.shType ||
                this.matters.Length != artifactRecord.matters.Length)
            {
                return false;
            }

            // Each matter here only needs some match in the other array, and one entry there may
            // match several here.
            foreach (var t in this.matters)
            {
                bool equal = false;
                foreach (var matter in artifactRecord.matters)
                {
                    if (t.IsSame(matter))
                    {
                        equal = true;
                        break;
                    }
                }

                if (!equal)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
