/*
 * Fills an existing popover control from a JSON object. The shared ControlMap fields are applied
 * first. Each popover key that is present then sets an enum or a string, or passes a sub-element
 * (background, container, arrow, texts, icon, OK button) to that element's own map, which fills it
 * in place. Absent keys leave current values as they are. The OnDeserialized hook runs last.
 */
using UnityEngine;
using Autofac;
using MeldeLor.UI;

namespace JsonMap
{
	[Register(typeof(IMap),typeof(PopoverControl.PopoverControl))]
	public class PopoverControlMap :ControlMap {
		public const string PopoverStyle = "PopoverStyle";
		public const string ArrowPosition = "ArrowPosition";
		public const string Background = "Background";
		public const string Container = "Container";
		public const string Arrow = "Arrow";
		public const string Context = "Context";
		public const string Title = "Title";
		public const string Icon = "Icon";
		public const string OkButton = "OkButton";
		public const string ContextText = "ContextText";
		public override object PopulateObject (object obj, SimpleJSON.JSONNode jsonNode)
		{
			base.PopulateObject (obj, jsonNode);
			// The base call above has already run, even for a non-object node or a null target;
			// only the popover keys are skipped, and obj comes back unchanged.
			if(jsonNode.Tag!=SimpleJSON.JSONNodeType.Object||obj==null)
				return obj;
			var popoverControl = obj as PopoverControl.PopoverControl;
			var jsonObj = jsonNode as SimpleJSON.JSONObject;
			// Enum.Parse accepts a member name or its numeric text, is case-sensitive, and throws
			// ArgumentException for a name the enum does not define.
			if(jsonObj.HasKey(PopoverStyle))popoverControl.PopoverStyle = (MeldeLor.UI.PopoverStyle)System.Enum.Parse(typeof(MeldeLor.UI.PopoverStyle),jsonObj[PopoverStyle].Value);
			if(jsonObj.HasKey(ArrowPosition))popoverControl.ArrowPosition = (MeldeLor.UI.PositionType)System.Enum.Parse(typeof(MeldeLor.UI.PositionType),jsonObj[ArrowPosition].Value);
			// The nested map's return value is dropped, so the sub-element must already exist on
			// the control and is changed in place.
			if(jsonObj.HasKey(Background))new UnityImageMap().PopulateObject(popoverControl.Background,jsonObj[Background]);
			if(jsonObj.HasKey(Container))new ControlMap().PopulateObject(popoverControl.Container,jsonObj[Container]);
			if(jsonObj.HasKey(Arrow))new UnityImageMap().PopulateObject(popoverControl.Arrow,jsonObj[Arrow]);
			if(jsonObj.HasKey(Context))new UnityTextMap().PopulateObject(popoverControl.Context,jsonObj[Context]);
			if(jsonObj.HasKey(Title))new UnityTextMap().PopulateObject(popoverControl.Title,jsonObj[Title]);
			if(jsonObj.HasKey(Icon))new UnityImageMap().PopulateObject(popoverControl.Icon,jsonObj[Icon]);
			if(jsonObj.HasKey(OkButton))new UnityButtonMap().PopulateObject(popoverControl.OkButton,jsonObj[OkButton]);
			if(jsonObj.HasKey(ContextText))popoverControl.ContextText = jsonObj[ContextText].Value;
			var p = obj as Common._3dpControl.Control;
			// Placed after every assignment so the hook sees the final state; it is skipped when
			// obj is not a Common._3dpControl.Control or Is3dpControl is true.
			if(p!=null&&!p.Is3dpControl)p.OnDeserialized();
			return obj;
		}
	}
}
