/*
 * Applies image settings from a JSON object to an existing UnityImage: fill type, colour, aspect
 * flag and sprite source. Keys that are absent leave the current values, and OnDeserialized runs
 * once all present keys have been written.
 */
using Autofac;
using Common;
using Common._3dpControl;
using System;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

namespace JsonMap
{
    [Register(typeof(IMap), typeof(UnityImage.UnityImage))]
    public class UnityImageMap : ControlMap
    {
        #region Define json key

        public const string FillType = "FillType"; // 类型

        public const string Color = "Color"; // 图片颜色

        public const string PreserveAspect = "PreserveAspect"; // 是否保持宽高比

        public const string ImageSource = "ImageSource";// Image资源

        #endregion

        #region Implement interface IMap

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="jsonNode"></param>
        /// <returns></returns>
        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);
            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            // Any other target type makes this null, so a caller must pass a UnityImage whenever
            // one of the keys below is present.
            UnityImage.UnityImage unityImage = obj as UnityImage.UnityImage;
            JSONObject jsonObject = (JSONObject)jsonNode;

            if (jsonObject.HasKey(FillType))
            {
                // Enum.Parse matches the exact member name, so "Sliced" gives Image.Type.Sliced.
                // An unknown name throws ArgumentException.
                unityImage.FillType = (Image.Type)Enum.Parse(typeof(Image.Type), jsonObject[FillType].Value);
            }

            if (jsonObject.HasKey(Color))
            {
                // ColorMap gets a null target and its result is unboxed into a Color, so here it
                // must build and return a new value rather than fill one in.
                unityImage.Color = (UnityEngine.Color)new ColorMap().PopulateObject(null, jsonObject[Color]);
            }

            if (jsonObject.HasKey(PreserveAspect))
            {
                unityImage.PreserveAspect = jsonObject[PreserveAspect].AsBool;
            }

            if (jsonObject.HasKey(ImageSource))
            {
                // The sprite source is filled in place, and the map's return value is not used.
                new AssetSpriteMap().PopulateObject(unityImage.ImageSource, jsonObject[ImageSource]);
            }

            Control component = obj as Control;
            if (component != null
                && !component.Is3dpControl)
                component.OnDeserialized();
            return obj;
        }

        #endregion
    }
}
