/*
 * Fills a ControlLayout from a JSON object and creates one when obj is null. Each nested part is
 * handed to a smaller map: the rect transform is edited in place through ControlRectTransformMap,
 * while position, rotation and scale are replaced by fresh values from Vector3Map and
 * QuaternionMap.
 */
using System;
using Common;
using SimpleJSON;
using Autofac;
using UnityEngine;
using UICommon._3dpControl;
using MeldeLor.UI;

namespace JsonMap
{
    /// <summary>
    /// ControlLayout的映射类
    /// </summary>
    [Register(typeof(IMap), typeof(ControlLayout))]
    public class ControlLayoutMap : IMap
    {
        #region 属性名
        /*
		 * 属性名
		 */
		public const string RectTransform = "RectTransform";
        public const string LocalPosition = "LocalPosition";
        public const string LocalRoation = "LocalRoation";
        public const string LocalScale = "LocalScale";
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
            // A non-object node returns obj as given, and that may still be null.
            if (jsonNode.Tag != JSONNodeType.Object) return obj;

            if (obj == null) obj = new ControlLayout();

            ControlLayout self = obj as ControlLayout;

            JSONObject json = (JSONObject)jsonNode;


		    // The return value is dropped because ControlRectTransformMap edits the existing
		    // reference object; if self.RectTransform is null, that map returns without changing
		    // anything.
		    if (json.HasKey(RectTransform)) new ControlRectTransformMap().PopulateObject(self.RectTransform,json[RectTransform]);
            if (json.HasKey(LocalPosition)) self.LocalPosition = (Vector3)new Vector3Map().PopulateObject(null, json[LocalPosition]);
            if (json.HasKey(LocalRoation)) self.LocalRoation = (Quaternion)new QuaternionMap().PopulateObject(null,json[LocalRoation]);
            if (json.HasKey(LocalScale)) self.LocalScale = (Vector3)new Vector3Map().PopulateObject(null,json[LocalScale]);
			return obj;


        }
        #endregion

    }
}
