/*
 * Updates an existing MeldeLor.UI.ControlRectTransform in place from a JSON object. The anchor,
 * offset, pivot and size entries are decoded with Vector2Map, and the 3D anchor position with
 * Vector3Map. A null obj or a non-object node returns obj unchanged. ControlLayoutMap ignores the
 * return value and depends on these in-place edits.
 */
using System;
using Autofac;
using Common;
using SimpleJSON;

namespace JsonMap
{
    /// <summary>
    /// ControlRectTransform的映射类
    /// </summary>
    [Register(typeof(IMap), typeof(MeldeLor.UI.ControlRectTransform))]
    public class ControlRectTransformMap : IMap
    {
        #region 属性名
        /*
		 * 属性名
		 */
		public const string AnchorMin = "AnchorMin";
		public const string AnchorMax = "AnchorMax";
		public const string OffestMin = "OffestMin";
		public const string OffestMax = "OffestMax";
		public const string Pivot = "Pivot";
		public const string Anchor3DPosition = "Anchor3DPosition";
		public const string SizeDelta = "SizeDelta";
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
            if (jsonNode.Tag != JSONNodeType.Object ||obj == null) return obj;

            MeldeLor.UI.ControlRectTransform self = obj as MeldeLor.UI.ControlRectTransform;

            JSONObject json = (JSONObject)jsonNode;


		    // Each key replaces the whole vector with a fresh one, so a partial entry is not
		    // merged: {"x":0.5} for AnchorMin gives (0.5, 0) and drops the previous y.
		    if (json.HasKey(AnchorMin)) self.AnchorMin =(UnityEngine.Vector2)new Vector2Map().PopulateObject(null,json[AnchorMin]);
		    if (json.HasKey(AnchorMax)) self.AnchorMax =(UnityEngine.Vector2)new Vector2Map().PopulateObject(null,json[AnchorMax]);
		    if (json.HasKey(OffestMin)) self.OffestMin =(UnityEngine.Vector2)new Vector2Map().PopulateObject(null,json[OffestMin]);
		    if (json.HasKey(OffestMax)) self.OffestMax =(UnityEngine.Vector2)new Vector2Map().PopulateObject(null,json[OffestMax]);
		    if (json.HasKey(Pivot)) self.Pivot =(UnityEngine.Vector2)new Vector2Map().PopulateObject(null,json[Pivot]);
		    // Anchor3DPosition is the only entry read with three components; a missing z becomes
		    // 0.
		    if (json.HasKey(Anchor3DPosition)) self.Anchor3DPosition =(UnityEngine.Vector3)new Vector3Map().PopulateObject(null,json[Anchor3DPosition]);
		    if (json.HasKey(SizeDelta)) self.SizeDelta =(UnityEngine.Vector2)new Vector2Map().PopulateObject(null,json[SizeDelta]);
			return obj;


        }
        #endregion

    }
}
