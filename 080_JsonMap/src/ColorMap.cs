/*
 * Converts a JSON object with optional r, g, b and a float fields into a new UnityEngine.Color and
 * ignores the obj argument; a node that is not an object gives all zeros.
 */
using System;
using Common;
using SimpleJSON;
using Autofac;
using UnityEngine;

namespace JsonMap
{
    /// <summary>
    /// Color的映射类
    /// </summary>
    [Register(typeof(IMap), typeof(UnityEngine.Color))]
    public class ColorMap : IMap
    {
        #region 属性名
        /*
		 * 属性名
		 */
		private const string R = "r";
		private const string G = "g";
		private const string B = "b";
		private const string A = "a";

        #endregion

        #region IMap

        /// <summary>
        /// 将Json实体填充到object中
        /// </summary>
        /// <param name="obj">待填充对象</param>
        /// <param name="jsonNode">Json实体</param>
        /// <returns>填充后的对象</returns>
        public object PopulateObject(object obj, JSONNode jsonNode)
        {
            // All four channels start at 0, so {"r":1} yields (1, 0, 0, 0): red with zero alpha.
            Color color = new Color();

            if (jsonNode.Tag != JSONNodeType.Object)
                return color;

            JSONObject jsonObject = (JSONObject)jsonNode;

            // Values are copied as they are, with no clamping to 0..1.
            if (jsonObject.HasKey(R)) color.r = jsonObject[R].AsFloat;
            if (jsonObject.HasKey(G)) color.g = jsonObject[G].AsFloat;
            if (jsonObject.HasKey(B)) color.b = jsonObject[B].AsFloat;
            if (jsonObject.HasKey(A)) color.a = jsonObject[A].AsFloat;

            return color;


        }
        #endregion

    }
}
