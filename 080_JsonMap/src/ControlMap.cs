/*
 * Copies scalar fields of an existing Common._3dpControl.Control from a JSON object and rebuilds
 * its layout through ControlLayoutMap. Unlike that map, it never creates the target, so a null obj
 * or a non-object node returns obj untouched.
 */
using System;
using Autofac;
using Common;
using SimpleJSON;
using UICommon._3dpControl;

namespace JsonMap
{
    /// <summary>
    /// Control的映射类
    /// </summary>
    [Register(typeof(IMap), typeof(Common._3dpControl.Control))]
    public class ControlMap : IMap
    {
        #region 属性名
        /*
		 * 属性名
		 */

	    public const string LayerName = "LayerName";
	    public const string Name = "Name";
	    public const string LayerIndex = "LayerIndex";
	    public const string Alpha = "Alpha";
	    public const string Data = "Data";
		public const string ControlLayout = "ControlLayout";
        #endregion

        #region IMap

        /// <summary>
        /// 将Json实体填充到object中
        /// </summary>
        /// <param name="obj">待填充对象</param>
        /// <param name="jsonNode">Json实体</param>
        /// <returns>填充后的对象</returns>
        public virtual object PopulateObject(object obj, JSONNode jsonNode)
        {
            if (jsonNode.Tag != JSONNodeType.Object || obj == null) return obj;

            Common._3dpControl.Control self = obj as Common._3dpControl.Control;

            JSONObject json = (JSONObject)jsonNode;


	        // Keys that are absent leave the control's current values in place.
	        if (json.HasKey(LayerName)) self.LayerName = json[LayerName].Value;
	        if (json.HasKey(Name)) self.Name = json[Name].Value;
	        if (json.HasKey(LayerIndex)) self.LayerIndex = json[LayerIndex].AsInt;
	        if (json.HasKey(Alpha)) self.Alpha = json[Alpha].AsFloat;
	        if (json.HasKey(Data)) self.Data = json[Data].Value;
			// Passing null makes ControlLayoutMap build a new layout, so an existing layout is
			// replaced rather than merged; any fields missing from the JSON keep whatever a new
			// ControlLayout holds.
			if (json.HasKey(ControlLayout)) self.ControlLayout = (MeldeLor.UI.ControlLayout)new ControlLayoutMap().PopulateObject(null, json[ControlLayout]);
			return obj;


        }
        #endregion

    }
}
