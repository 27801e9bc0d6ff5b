/*
 * Builds a new UnityEngine.Vector2 from the optional x and y fields of a JSON object and ignores
 * obj; absent fields and non-object nodes give 0. ControlRectTransformMap uses it for each
 * two-component entry.
 */
using System;
using Common;
using SimpleJSON;
using Autofac;
using UnityEngine;

namespace JsonMap
{
    /// <summary>
    /// Vector2的映射类
    /// </summary>
    [Register(typeof(IMap), typeof(UnityEngine.Vector2))]
    public class Vector2Map : IMap
    {
        #region 属性名
        /*
		 * 属性名
		 */
		private const string X = "x";
		private const string Y = "y";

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
            // Because the value starts at (0, 0), {"y":2} yields (0, 2).
            Vector2 value = new Vector2();

            if (jsonNode.Tag != JSONNodeType.Object)
                return value;

            JSONObject jsonObject = (JSONObject)jsonNode;

            if (jsonObject.HasKey(X)) value.x = jsonObject[X].AsFloat;
            if (jsonObject.HasKey(Y)) value.y = jsonObject[Y].AsFloat;



            return value;


        }
        #endregion

    }
}
