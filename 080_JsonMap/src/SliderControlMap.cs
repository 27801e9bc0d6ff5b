/*
 * Fills an existing slider from a JSON object after the base control fields. Flags, direction,
 * range and display enums are set first. A present Style key hands the whole control to a keyed
 * interface map looked up from the dependency container. The node icons, text template, images,
 * input field, popover and label are then filled in place by their own maps. Absent keys keep
 * current values. The OnDeserialized hook runs last.
 */
using UnityEngine;
using Autofac;
using MeldeLor.UI;

namespace JsonMap
{
	[Register(typeof(IMap),typeof(SliderControl.SliderControl))]
	public class SliderControlMap :ControlMap {
		public const string Interactable = "Interactable";
		public const string Direction = "Direction";
		public const string MaxValue = "MaxValue";
		public const string MinValue = "MinValue";
		public const string WholeNumbers = "WholeNumbers";
		public const string Value = "Value";
		public const string ShowPopover = "ShowPopover";
		public const string ShowText = "ShowText";
		public const string ShowInputField = "ShowInputField";
		public const string ShowEnum = "ShowEnum";
		public const string StyleEnum = "StyleEnum";
		public const string Style = "Style";
		public const string NodeIconAsset = "NodeIconAsset";
		public const string TextTemplateControl = "TextTemplateControl";
		public const string Background = "Background";
		public const string Fill = "Fill";
		public const string Handle = "Handle";
		public const string InputField = "InputField";
		public const string Popover = "Popover";
		public const string Label = "Label";
		public override object PopulateObject (object obj, SimpleJSON.JSONNode jsonNode)
		{
			base.PopulateObject (obj, jsonNode);
			if(jsonNode.Tag!=SimpleJSON.JSONNodeType.Object||obj==null)
				return obj;
			var sliderControl = obj as SliderControl.SliderControl;
			var jsonObj = jsonNode as SimpleJSON.JSONObject;
			if(jsonObj.HasKey(Interactable))sliderControl.Interactable = jsonObj[Interactable].AsBool;
			// Direction, ShowEnum and StyleEnum use Enum.Parse, which is case-sensitive and throws
			// for undefined names.
			if(jsonObj.HasKey(Direction))sliderControl.Direction = (MeldeLor.UI.Direction)System.Enum.Parse(typeof(MeldeLor.UI.Direction),jsonObj[Direction].Value);
			if(jsonObj.HasKey(MaxValue))sliderControl.MaxValue = jsonObj[MaxValue].AsFloat;
			if(jsonObj.HasKey(MinValue))sliderControl.MinValue = jsonObj[MinValue].AsFloat;
			if(jsonObj.HasKey(WholeNumbers))sliderControl.WholeNumbers = jsonObj[WholeNumbers].AsBool;
			// Value is written after MaxValue, MinValue and WholeNumbers, so the bounds and
			// whole-number flag from this node are already set when it is assigned.
			if(jsonObj.HasKey(Value))sliderControl.Value = jsonObj[Value].AsFloat;
			if(jsonObj.HasKey(ShowPopover))sliderControl.ShowPopover = jsonObj[ShowPopover].AsBool;
			if(jsonObj.HasKey(ShowText))sliderControl.ShowText = jsonObj[ShowText].AsBool;
			if(jsonObj.HasKey(ShowInputField))sliderControl.ShowInputField = jsonObj[ShowInputField].AsBool;
			if(jsonObj.HasKey(ShowEnum))sliderControl.ShowEnum = (MeldeLor.UI.ShowEnum)System.Enum.Parse(typeof(MeldeLor.UI.ShowEnum),jsonObj[ShowEnum].Value);
			if(jsonObj.HasKey(StyleEnum))sliderControl.StyleEnum = (MeldeLor.UI.SliderStyle)System.Enum.Parse(typeof(MeldeLor.UI.SliderStyle),jsonObj[StyleEnum].Value);
			// Style is not read here; this key only triggers the interface-map lookup.
			if(jsonObj.HasKey(SliderControlMap.Style)) {
				// If nothing is registered for the slider's type, the Style key is ignored without
				// error.
				if(DependencyInjection.Container.IsRegisteredWithKey<IInterfaceMap>(sliderControl.GetType()))
				{
					// Keyed on sliderControl.GetType(), so a subclass needs its own registration to be
					// handled.
					var mapObj = DependencyInjection.Container.ResolveKeyed<IInterfaceMap>(sliderControl.GetType());
					// The full slider node is passed, not just the Style entry, so the interface
					// map reads what it needs from the parent node.
					mapObj.InterfacePopulateObject(obj,jsonNode);
				}
			}
			// Node icons use SliderNodeIconAssetMap and the text template uses
			// SliderTextTemplateControlMap; both change the existing objects.
			if(jsonObj.HasKey(NodeIconAsset))new SliderNodeIconAssetMap().PopulateObject(sliderControl.NodeIconAsset,jsonObj[NodeIconAsset]);
			if(jsonObj.HasKey(TextTemplateControl))new SliderTextTemplateControlMap().PopulateObject(sliderControl.TextTemplateControl,jsonObj[TextTemplateControl]);
			// Background, fill and handle use UnityImageExtendMap, while the popover below uses
			// plain UnityImageMap.
			if(jsonObj.HasKey(Background))new UnityImageExtendMap().PopulateObject(sliderControl.Background,jsonObj[Background]);
			if(jsonObj.HasKey(Fill))new UnityImageExtendMap().PopulateObject(sliderControl.Fill,jsonObj[Fill]);
			if(jsonObj.HasKey(Handle))new UnityImageExtendMap().PopulateObject(sliderControl.Handle,jsonObj[Handle]);
			if(jsonObj.HasKey(InputField))new UnityInputFieldMap().PopulateObject(sliderControl.InputField,jsonObj[InputField]);
			if(jsonObj.HasKey(Popover))new UnityImageMap().PopulateObject(sliderControl.Popover,jsonObj[Popover]);
			if(jsonObj.HasKey(Label))new UnityTextMap().PopulateObject(sliderControl.Label,jsonObj[Label]);
			var p = obj as Common._3dpControl.Control;
			// Runs after the keyed interface map and all sub-element maps, so the hook sees their
			// results.
			if(p!=null&&!p.Is3dpControl)p.OnDeserialized();
			return obj;
		}
	}
}
