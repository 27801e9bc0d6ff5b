/*
 * Loads rows of a bounce table into BounceMaterial records and answers bounce lookups for a pair
 * of material ids. CsvConfig.OnInit hands each CSV row to ConfigDataInit as a column-name-to-cell
 * map. ConfigDataInit fills a record by reflection and stores it in configData under the pair key.
 * GetBounce reads that dictionary, so OnInit must run before any lookup can return something other
 * than 0.
 */
using System.Collections.Generic;
using System.Reflection;

namespace RalvoRo.ForceEngine {

    internal class BounceMaterialConfig : CsvConfig<BounceMaterial> {
        public BounceMaterialConfig() {

        }

        /// <summary>
        /// Each column name must match a public property of BounceMaterial, or GetProperty returns
        /// null and SetValue throws. A cell that can't be converted to the property's type makes
        /// ChangeType throw, and a second row for the same ordered pair makes Add throw.
        /// </summary>
        protected override void ConfigDataInit(Dictionary<string, string> d) {
            var item = new BounceMaterial();

            foreach (var pair in d) {
                var prop = item.GetType().GetProperty(pair.Key);
                prop.SetValue(item, System.Convert.ChangeType(pair.Value, prop.PropertyType), null);
            }

            // Joined with a separator, so different pairs get different keys.
            configData.Add(PairKey(item.Material1Type, item.Material2Type), item);
        }

        /// <summary>
        /// Pairs are looked up in both orders: for (3, 7) it tries key "3_7", then "7_3", and it
        /// returns 0 when neither row exists.
        /// </summary>
        public float GetBounce(int mat1, int mat2) {
            var pen = this.GetDataById(PairKey(mat1, mat2));
            if (pen != null) {
                return pen.Bounce;
            }

            pen = this.GetDataById(PairKey(mat2, mat1));
            if (pen != null) {
                return pen.Bounce;
            }

            return 0;
        }
    }

    internal class BounceMaterial : ConfigData {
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

        private float bounce;
        public float Bounce {
            get {
                return this.bounce;
            }
            set {
                bounce = value;
            }
        }
    }
}
