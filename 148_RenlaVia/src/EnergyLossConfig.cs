using System;
using System.Collections.Generic;
using System.Reflection;

namespace RenlaVia
{
    /// <summary>
    /// Table of energy-loss coefficients for material pairs, keyed by the two material type numbers
    /// written one after the other with a separator between them.
    /// </summary>
    internal class EnergyLossConfig : CsvConfig<LinkMaterial>
    {
        public EnergyLossConfig()
        {
        }

        /// <summary>
        /// Each column name must match a property of LinkMaterial, and the cell text is converted
        /// to that property's type. The key is Material1Type then Material2Type, so 2 and 5 give
        /// "2_5".
        /// </summary>
        protected override void ConfigDataInit(Dictionary<string, string> d)
        {
            LinkMaterial TmpData = new LinkMaterial();
            foreach (KeyValuePair<string, string> TmpCol in d)
            {
                PropertyInfo p1 = TmpData.GetType().GetProperty(TmpCol.Key);
                p1.SetValue(TmpData, Convert.ChangeType(TmpCol.Value, p1.PropertyType), null);
            }
            configData.Add(PairKey(TmpData.Material1Type, TmpData.Material2Type), TmpData);
        }

        /// <summary>
        /// The pair is looked up as (mat1, mat2) first and then reversed, so one row covers both
        /// orders. A pair missing from the table gives a loss of 0.
        /// </summary>
        public float GetEnergyLoss(int mat1, int mat2)
        {
            LinkMaterial TmpData = GetDataById(PairKey(mat1, mat2));
            if (TmpData != null)
            {
                return TmpData.EnergyLoss;
            }

            TmpData = GetDataById(PairKey(mat2, mat1));
            if (TmpData != null)
            {
                return TmpData.EnergyLoss;
            }
            return 0;
        }
    }
}
