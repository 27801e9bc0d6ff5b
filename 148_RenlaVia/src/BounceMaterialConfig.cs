using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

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
            configData.Add(new StringBuilder().Append(TmpData.Material1Type).Append('_').Append(TmpData.Material2Type).ToString(), TmpData);
        }

        /// <summary>
        /// The pair is tried in both orders. A missing pair gives 0, which is a fully inelastic
        /// hit.
        /// </summary>
        public float GetBounce(int mat1, int mat2)
        {
            StringBuilder TmpStr = new StringBuilder().Append(mat1).Append('_').Append(mat2);
            BounceMaterial TmpData = GetDataById(TmpStr.ToString());
            if (TmpData != null)
            {
                return TmpData.Bounce;
            }

            TmpStr = new StringBuilder().Append(mat2).Append('_').Append(mat1);
            TmpData = GetDataById(TmpStr.ToString());
            if (TmpData != null)
            {
                return TmpData.Bounce;
            }
            return 0;
        }
    }
}
