/*
 * Fills a radio control by reusing the toggle map for all its fields, then runs its OnDeserialized
 * hook unless Is3dpControl is true.
 */
using UnityEngine;
using Autofac;
using MeldeLor.UI;

namespace JsonMap
{
	[Register(typeof(IMap),typeof(RadioControl.RadioControl))]
	public class RadioControlMap :CustomToggleControlMap {
		public override object PopulateObject (object obj, SimpleJSON.JSONNode jsonNode)
		{
			base.PopulateObject (obj, jsonNode);
			var p = obj as Common._3dpControl.Control;
			if(p!=null&&!p.Is3dpControl)p.OnDeserialized();
			return obj;
		}
	}
}
