using System;
using System.Collections.Generic;
using System.Reflection;

namespace RenlaVia
{
    /// <summary>
    /// Table of restitution values for material pairs, keyed by the two type numbers written one
    /// after the other with a separator between them.
    /// </summary>
    internal class BounceMaterialConfig : CsvConfig<BounceMaterial>
    {
        public BounceMaterialConfig()
        {
        }

        protected override void ConfigDataInit(Dictionary<string, string> d)
        {
            BounceMaterial TmpData = new BounceMaterial();
            foreach (KeyValuePair<string, string> TmpCol in d)
            {
                PropertyInfo p1 = TmpData.GetType().GetProperty(TmpCol.Key);
                p1.SetValue(TmpData, Convert.ChangeType(TmpCol.Value, p1.PropertyType), null);
            }
            configData.Add(PairKey(TmpData.Material1Type, TmpData.Material2Type), TmpData);
        }

        /// <summary>
        /// The pair is tried in both orders. A missing pair gives 0, which is a fully inelastic
        /// hit.
        /// </summary>
        public float GetBounce(int mat1, int mat2)
        {
            BounceMaterial TmpData = GetDataById(PairKey(mat1, mat2));
            if (TmpData != null)
            {
                return TmpData.Bounce;
            }

            TmpData = GetDataById(PairKey(mat2, mat1));
            if (TmpData != null)
            {
                return TmpData.Bounce;
            }
            return 0;
        }
    }
}
