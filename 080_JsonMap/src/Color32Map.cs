/*
 * Converts a JSON object with optional r, g, b and a number fields into a new UnityEngine.Color32
 * and ignores the obj argument. Each field that is present is read as an int and narrowed to a
 * byte.
 */
using System;
using Common;
using SimpleJSON;
using Autofac;
using UnityEngine;

namespace JsonMap
{
    /// <summary>
    /// Color32的映射类
    /// </summary>
    [Register(typeof(IMap), typeof(UnityEngine.Color32))]
    public class Color32Map : IMap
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
            // Every channel starts at 0, alpha included, so a missing a key or a non-object node
            // gives a fully transparent color.
            Color32 color = new Color32();

            if (jsonNode.Tag != JSONNodeType.Object)
                return color;

            JSONObject jsonObject = (JSONObject)jsonNode;

            // In an unchecked context the byte cast keeps only the low eight bits, so 300 becomes
            // 44 and -1 becomes 255.
            if (jsonObject.HasKey(R)) color.r = (byte)jsonObject[R].AsInt;
            if (jsonObject.HasKey(G)) color.g = (byte)jsonObject[G].AsInt;
            if (jsonObject.HasKey(B)) color.b = (byte)jsonObject[B].AsInt;
            if (jsonObject.HasKey(A)) color.a = (byte)jsonObject[A].AsInt;

            return color;


        }
        #endregion

    }
}
