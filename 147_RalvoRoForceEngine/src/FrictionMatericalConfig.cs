/*
 * Loads a friction table into FrictionMaterial records keyed by the pair of material ids and hands
 * whole records to callers, so the static and dynamic coefficients come from one lookup. Rows
 * reach ConfigDataInit from CsvConfig.OnInit, and GetFriction reads the resulting store. The
 * static Friction.getMoCaXiShu reaches that store through the ForceEngineData singleton's
 * frictionConfig.
 */
using System.Collections.Generic;
using System.Reflection;

namespace RalvoRo.ForceEngine {
    /// <summary>
    /// 摩擦力系数图
    /// </summary>
    internal class FrictionMaterialConfig : CsvConfig<FrictionMaterial> {

        public FrictionMaterialConfig() {

        }

        /// <summary>
        /// Column names must match FrictionMaterial property names such as Material1ID and
        /// Material2ID. An unknown name leaves prop null and SetValue throws, and a repeated
        /// ordered id pair makes Add throw.
        /// </summary>
        protected override void ConfigDataInit(Dictionary<string, string> d) {
            var item = new FrictionMaterial();

            foreach (var pair in d) {
                var prop = item.GetType().GetProperty(pair.Key);
                prop.SetValue(item, System.Convert.ChangeType(pair.Value, prop.PropertyType), null);
            }

            // IDs are joined with a separator, so different pairs get different keys.
            configData.Add(PairKey(item.Material1ID, item.Material2ID), item);
        }

        /// <summary>
        /// Looks the pair up as given, then reversed; null when neither order is configured.
        /// </summary>
        public FrictionMaterial GetFriction(int mat1, int mat2) {
            var m = this.GetDataById(PairKey(mat1, mat2));
            if (m != null) {
                return m;
            }

            return this.GetDataById(PairKey(mat2, mat1));
        }
    }

    /// <summary>
    /// 摩擦力系数图
    /// </summary>
    public class FrictionMaterial : ConfigData {
        private int material1ID;
        public int Material1ID {
            get {
                return this.material1ID;
            }
            set {
                material1ID = value;
            }
        }

        private string material1Type;
        public string Material1Type {
            get {
                return this.material1Type;
            }
            set {
                material1Type = value;
            }
        }

        /// <summary>
        /// This field backs Material2ID; reflection goes by property name, so the CSV column must
        /// be named Material2ID, not after this field.
        /// </summary>
        private int material12ID;
        public int Material2ID {
            get {
                return this.material12ID;
            }
            set {
                material12ID = value;
            }
        }

        private string material2Type;
        public string Material2Type {
            get {
                return this.material2Type;
            }
            set {
                material2Type = value;
            }
        }

        private float jingMoCaXiShu;
        /// <summary>
        /// 静摩檫系数
        /// </summary>
        public float JingMoCaXiShu {
            get {
                return this.jingMoCaXiShu;
            }
            set {
                jingMoCaXiShu = value;
            }
        }

        private float dongMoCaXiShu;
        /// <summary>
        /// 动摩檫系数
        /// </summary>
        public float DongMoCaXiShu {
            get {
                return this.dongMoCaXiShu;
            }
            set {
                dongMoCaXiShu = value;
            }
        }

    }

    public static class Friction {
        /// <summary>
        /// 获取摩擦参数
        /// </summary>
        public static FrictionMaterial getMoCaXiShu(int contactObjMaterial, int thisMaterial) {
            // The ids are passed in the other order, which doesn't change the result because
            // GetFriction also tries the reversed key. A pair missing from the table returns null,
            // so callers must check before reading coefficients.
            return ForceEngineData.GetInstance().frictionConfig.GetFriction(thisMaterial, contactObjMaterial);
        }
    }
}
