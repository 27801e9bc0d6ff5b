/*
 * Builds a new UnityEngine.Vector4 from the optional x, y, z and w fields of a JSON object and
 * ignores obj; a non-object node gives Vector4.zero.
 */
using System;
using Common;
using SimpleJSON;
using Autofac;
using UnityEngine;

namespace JsonMap
{
    /// <summary>
    /// Vector4的映射类
    /// </summary>
    [Register(typeof(IMap), typeof(UnityEngine.Vector4))]
    public class Vector4Map : IMap
    {
        #region 属性名
        /*
		 * 属性名
		 */
		private const string X = "x";
		private const string Y = "y";
		private const string Z = "z";
		private const string W= "w";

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
            // Unlike in QuaternionMap, w starts at 0 rather than 1, so {"x":1} yields (1, 0, 0,
            // 0).
            Vector4 value = Vector4.zero;

            if (jsonNode.Tag != JSONNodeType.Object)
                return value;

            JSONObject jsonObject = (JSONObject)jsonNode;

            if (jsonObject.HasKey(X)) value.x = jsonObject[X].AsFloat;
            if (jsonObject.HasKey(Y)) value.y = jsonObject[Y].AsFloat;
            if (jsonObject.HasKey(Z)) value.z = jsonObject[Z].AsFloat;

            if (jsonObject.HasKey(W)) value.w = jsonObject[W].AsFloat;


            return value;


        }
        #endregion

    }
}
