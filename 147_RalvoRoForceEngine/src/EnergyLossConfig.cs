/*
 * Loads rows of an energy-loss table into LinkMaterial records and answers energy-loss lookups for
 * a pair of material ids. Each row arrives from CsvConfig.OnInit as a column-name-to-cell map.
 * ConfigDataInit writes it onto a new LinkMaterial by reflection and stores it under the pair key,
 * and GetEnergyLoss reads that store afterwards.
 */
using System.Collections.Generic;
using System.Reflection;

namespace RalvoRo.ForceEngine {
    /// <summary>
    /// 能量损耗系数图
    /// </summary>
    internal class EnergyLossConfig : CsvConfig<LinkMaterial> {

        public EnergyLossConfig() {

        }

        /// <summary>
        /// Column names must match LinkMaterial property names, or prop is null and SetValue
        /// throws. A cell that can't be converted to the property type makes ChangeType throw, and
        /// a repeated ordered pair makes Add throw.
        /// </summary>
        protected override void ConfigDataInit(Dictionary<string, string> d) {
            var item = new LinkMaterial();

            foreach (var pair in d) {
                var prop = item.GetType().GetProperty(pair.Key);
                prop.SetValue(item, System.Convert.ChangeType(pair.Value, prop.PropertyType), null);
            }

            // Joined with a separator, so different pairs get different keys.
            configData.Add(PairKey(item.Material1Type, item.Material2Type), item);
        }

        /// <summary>
        /// The order of the ids doesn't matter: (2, 5) tries "2_5", then "5_2". An unconfigured
        /// pair yields 0, which callers can't tell apart from a configured loss of 0.
        /// </summary>
        public float GetEnergyLoss(int mat1, int mat2) {
            var pen = this.GetDataById(PairKey(mat1, mat2));
            if (pen != null) {
                return pen.EnergyLoss;
            }

            pen = this.GetDataById(PairKey(mat2, mat1));
            if (pen != null) {
                return pen.EnergyLoss;
            }

            return 0;
        }
    }

    internal class LinkMaterial : ConfigData {
        private int material1Type;
        public int Material1Type {
            get {
                return this.material1Type;
            }
            set {
                material1Type = value;
            }
        }

        private string material1Name;
        public string Material1Name {
            get {
                return this.material1Name;
            }
            set {
                material1Name = value;
            }
        }

        private int material2Type;
        public int Material2Type {
            get {
                return this.material2Type;
            }
            set {
                material2Type = value;
            }
        }

        private string material2Name;
        public string Material2Name {
            get {
                return this.material2Name;
            }
            set {
                material2Name = value;
            }
        }

        private float energyLoss;
        public float EnergyLoss {
            get {
                return this.energyLoss;
            }
            set {
                energyLoss = value;
            }
        }
    }


}
