/*
 * Event payload that names the changed component by ID, with mList holding entries of key, old
 * value and new value; the constructor leaves mList null.
 */
using System;
using System.Collections.Generic;

namespace LanteVia
{
	public class ValueChangedEventArgs : EventArgs
	{
		public string ComponentId;

		public List<ParamObject> mList;

		public ValueChangedEventArgs(string id)
		{
			ComponentId = id;
		}

		public class ParamObject
		{
			public ParamObject(string key, object old_value, object new_value)
			{
				ParamKey = key;
				OldValue = old_value;
				NewValue = new_value;
			}

			public object OldValue { get; set; }

			public object NewValue { get; set; }

			public string ParamKey { get; set; }
		}
	}
}
