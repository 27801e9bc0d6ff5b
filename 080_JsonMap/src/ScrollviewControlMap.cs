/*
 * Fills an existing scroll view from a JSON object after the base control fields. The background,
 * viewport and content elements are filled in place, and each scroll bar goes through the full
 * ScrollBarControlMap. Visibility and fixed-size modes come from enums, and sizes, locks and the
 * mask flag are plain values. Absent keys keep current values. The OnDeserialized hook runs last.
 */
using UnityEngine;
using Autofac;
using MeldeLor.UI;

namespace JsonMap
{
	[Register(typeof(IMap),typeof(ScrollviewControl.ScrollviewControl))]
	public class ScrollviewControlMap :ControlMap {
		public const string BackGroundImageControl = "BackGroundImageControl";
		public const string ViewPortImageControl = "ViewPortImageControl";
		public const string ContentImageControl = "ContentImageControl";
		public const string HorScrollbarControl = "HorScrollbarControl";
		public const string VerScrollbarControl = "VerScrollbarControl";
		public const string CurHorVisibleType = "CurHorVisibleType";
		public const string CurVerVisibleType = "CurVerVisibleType";
		public const string CurFixedHeiAndWidthType = "CurFixedHeiAndWidthType";
		public const string CurFixedWidth = "CurFixedWidth";
		public const string CurFixedHeigh = "CurFixedHeigh";
		public const string CurHorLock = "CurHorLock";
		public const string CurVerLock = "CurVerLock";
		public const string ContainerMask = "ContainerMask";
		public override object PopulateObject (object obj, SimpleJSON.JSONNode jsonNode)
		{
			base.PopulateObject (obj, jsonNode);
			if(jsonNode.Tag!=SimpleJSON.JSONNodeType.Object||obj==null)
				return obj;
			var scrollviewControl = obj as ScrollviewControl.ScrollviewControl;
			var jsonObj = jsonNode as SimpleJSON.JSONObject;
			// Background and viewport are filled by ImageControlMap, while the content element
			// below uses ContainerControlMap; each changes the existing object in place.
			if(jsonObj.HasKey(BackGroundImageControl))new ImageControlMap().PopulateObject(scrollviewControl.BackGroundImageControl,jsonObj[BackGroundImageControl]);
			if(jsonObj.HasKey(ViewPortImageControl))new ImageControlMap().PopulateObject(scrollviewControl.ViewPortImageControl,jsonObj[ViewPortImageControl]);
			if(jsonObj.HasKey(ContentImageControl))new ContainerControlMap().PopulateObject(scrollviewControl.ContentImageControl,jsonObj[ContentImageControl]);
			// Each scroll bar runs the whole ScrollBarControlMap path, including its own
			// OnDeserialized step, before the scroll view's step at the end of this method.
			if(jsonObj.HasKey(HorScrollbarControl))new ScrollBarControlMap().PopulateObject(scrollviewControl.HorScrollbarControl,jsonObj[HorScrollbarControl]);
			if(jsonObj.HasKey(VerScrollbarControl))new ScrollBarControlMap().PopulateObject(scrollviewControl.VerScrollbarControl,jsonObj[VerScrollbarControl]);
			// Both visibility keys and the fixed-size mode go through Enum.Parse, which throws on
			// a name its enum does not define.
			if(jsonObj.HasKey(CurHorVisibleType))scrollviewControl.CurHorVisibleType = (MeldeLor.UI.HorizontalVisibleType)System.Enum.Parse(typeof(MeldeLor.UI.HorizontalVisibleType),jsonObj[CurHorVisibleType].Value);
			if(jsonObj.HasKey(CurVerVisibleType))scrollviewControl.CurVerVisibleType = (MeldeLor.UI.VerticalVisibleType)System.Enum.Parse(typeof(MeldeLor.UI.VerticalVisibleType),jsonObj[CurVerVisibleType].Value);
			if(jsonObj.HasKey(CurFixedHeiAndWidthType))scrollviewControl.CurFixedHeiAndWidthType = (MeldeLor.UI.FixedHeighAndWidth)System.Enum.Parse(typeof(MeldeLor.UI.FixedHeighAndWidth),jsonObj[CurFixedHeiAndWidthType].Value);
			// Width and height are read as ints. The height key is spelled "CurFixedHeigh", and
			// the JSON must match that spelling.
			if(jsonObj.HasKey(CurFixedWidth))scrollviewControl.CurFixedWidth = jsonObj[CurFixedWidth].AsInt;
			if(jsonObj.HasKey(CurFixedHeigh))scrollviewControl.CurFixedHeigh = jsonObj[CurFixedHeigh].AsInt;
			// The lock flags and ContainerMask are read with AsBool.
			if(jsonObj.HasKey(CurHorLock))scrollviewControl.CurHorLock = jsonObj[CurHorLock].AsBool;
			if(jsonObj.HasKey(CurVerLock))scrollviewControl.CurVerLock = jsonObj[CurVerLock].AsBool;
			if(jsonObj.HasKey(ContainerMask))scrollviewControl.ContainerMask = jsonObj[ContainerMask].AsBool;
			var p = obj as Common._3dpControl.Control;
			if(p!=null&&!p.Is3dpControl)p.OnDeserialized();
			return obj;
		}
	}
}
