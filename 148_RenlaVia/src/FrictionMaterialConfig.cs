using System;
using System.Collections.Generic;
using System.Reflection;

namespace RenlaVia
{
    /// <summary>
    /// Friction coefficients per material pair, keyed by Material1ID, "_" and Material2ID.
    /// </summary>
    internal class FrictionMaterialConfig : CsvConfig<FrictionMaterial>
    {
        public FrictionMaterialConfig()
        {
        }

        /// <summary>
        /// Column names must match FrictionMaterial properties. A repeated key throws from
        /// Dictionary.Add.
        /// </summary>
        protected override void ConfigDataInit(Dictionary<string, string> d)
        {
            FrictionMaterial TmpData = new FrictionMaterial();
            foreach (KeyValuePair<string, string> TmpCol in d)
            {
                PropertyInfo p1 = TmpData.GetType().GetProperty(TmpCol.Key);
                p1.SetValue(TmpData, Convert.ChangeType(TmpCol.Value, p1.PropertyType), null);
            }
            configData.Add(PairKey(TmpData.Material1ID, TmpData.Material2ID), TmpData);
        }

        /// <summary>
        /// The pair is looked up as (mat1, mat2) first and then reversed. Returns null when
        /// neither ordering is configured.
        /// </summary>
        public FrictionMaterial GetFriction(int mat1, int mat2)
        {
            FrictionMaterial friction = GetDataById(PairKey(mat1, mat2));
            if (friction != null)
            {
                return friction;
            }
            return GetDataById(PairKey(mat2, mat1));
        }
    }
}
