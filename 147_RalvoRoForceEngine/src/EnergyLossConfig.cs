using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace RalvoRo.ForceEngine {
    /// <summary>
    /// 能量损耗系数图
    /// </summary>
    internal class EnergyLossConfig : CsvConfig<LinkMaterial> {

        public EnergyLossConfig() {

        }

        /// <summary>
        /// Energy loss per material pair, same column rules and joined key as the bounce table.
        /// </summary>
        protected override void ConfigDataInit(Dictionary<string, string> d) {
            var item = new LinkMaterial();

            foreach (var pair in d) {
                var prop = item.GetType().GetProperty(pair.Key);
                prop.SetValue(item, System.Convert.ChangeType(pair.Value, prop.PropertyType), null);
            }

            // Joined with a separator, so different pairs get different keys.
            configData.Add(new StringBuilder().Append(item.Material1Type).Append('_').Append(item.Material2Type).ToString(), item);
        }

        /// <summary>
        /// Looks the pair up in both orders; an unknown pair returns 0.
        /// </summary>
        public float GetEnergyLoss(int mat1, int mat2) {
            var key = new StringBuilder().Append(mat1).Append('_').Append(mat2);
            var pen = this.GetDataById(key.ToString());
            if (pen != null) {
                return pen.EnergyLoss;
            }

            key = new StringBuilder().Append(mat2).Append('_').Append(mat1);
            pen = this.GetDataById(key.ToString());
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
