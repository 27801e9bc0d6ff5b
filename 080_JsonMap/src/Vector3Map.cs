/*
 * Builds a new UnityEngine.Vector3 from the optional x, y and z fields of a JSON object and
 * ignores obj; a non-object node gives (0, 0, 0). ControlLayoutMap uses it for position and scale,
 * and ControlRectTransformMap uses it for the 3D anchor.
 */
using System;
using Common;
using SimpleJSON;
using Autofac;
using UnityEngine;

namespace JsonMap
{
    /// <summary>
    /// Vector3的映射类
    /// </summary>
    [Register(typeof(IMap), typeof(UnityEngine.Vector3))]
    public class Vector3Map : IMap
    {
        #region 属性名
        /*
		 * 属性名
		 */
		private const string X = "x";
		private const string Y = "y";
		private const string Z = "z";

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
            // Missing components stay 0, so a scale entry of {"x":2} gives (2, 0, 0), not (2, 1,
            // 1).
            Vector3 value = new Vector3();

            if (jsonNode.Tag != JSONNodeType.Object)
                return value;

            JSONObject jsonObject = (JSONObject)jsonNode;

            if (jsonObject.HasKey(X)) value.x = jsonObject[X].AsFloat;
            if (jsonObject.HasKey(Y)) value.y = jsonObject[Y].AsFloat;

            if (jsonObject.HasKey(Z)) value.z = jsonObject[Z].AsFloat;


            return value;


        }
        #endregion

    }
}
