/*
 * Copies up to four state colors from a JSON object into a ColorBlock, parsing each one with a
 * fresh ColorMap. Missing keys keep the block's current colors, and a non-object node or a null
 * target is returned unchanged.
 */
using System;
using SimpleJSON;
using MeldeLor.UI;
using Autofac;

namespace JsonMap
{
    [RegisterAttribute(typeof(IMap), typeof(ColorBlock))]
    public class ColorBlockMap : IMap
    {
        public const string NormalColor = "NormalColor";
        public const string HightLightColor = "HightLightColor";
        public const string PressColor = "PressColor";
        public const string DisableColor = "DisableColor";


        public virtual object PopulateObject(object obj, JSONNode jsonNode)
        {
            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;

            ColorBlock colorBlock = obj as ColorBlock;

            JSONObject jsonTaget = (JSONObject)jsonNode;
            // ColorMap gets no target object and its result is unboxed here, so for these nodes it
            // has to return a UnityEngine.Color value or the cast throws InvalidCastException.
            if (jsonTaget.HasKey(NormalColor)) colorBlock.NormalColor = (UnityEngine.Color)new ColorMap().PopulateObject(null, jsonTaget[NormalColor]);
            if (jsonTaget.HasKey(HightLightColor)) colorBlock.HightLightColor = (UnityEngine.Color)new ColorMap().PopulateObject(null, jsonTaget[HightLightColor]);
            if (jsonTaget.HasKey(PressColor)) colorBlock.PressColor = (UnityEngine.Color)new ColorMap().PopulateObject(null, jsonTaget[PressColor]);
            if (jsonTaget.HasKey(DisableColor)) colorBlock.DisableColor = (UnityEngine.Color)new ColorMap().PopulateObject(null, jsonTaget[DisableColor]);
            return obj;
        }
    }
}
