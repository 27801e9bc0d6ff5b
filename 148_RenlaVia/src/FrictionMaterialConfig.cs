using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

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
            configData.Add(new StringBuilder().Append(TmpData.Material1ID).Append('_').Append(TmpData.Material2ID).ToString(), TmpData);
        }
    }
}
