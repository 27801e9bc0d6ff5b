/*
 * Fills an image control from a SimpleJSON object node. The display mode, frame-animation speed
 * and play mode, fill type and method, and fill origins are parsed from enum names, and the fill
 * amount is read as a float. The colour is built by a separate value map, and the static, gif and
 * sequence sources go to asset maps that write into the control's existing source objects. Other
 * maps here reuse this one for nested image children, so its trailing OnDeserialized fires for
 * each child before the parent map finishes.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Autofac;
using SimpleJSON;
using ImageControl;
using MeldeLor.UI;

namespace JsonMap
{
    /// <summary>
    /// 图片控件json映射类
    /// </summary>
    [RegisterAttribute(typeof(JsonMap.IMap), typeof(ImageControl.ImageControl))]
    public class ImageControlMap : ControlMap
    {

        /// <summary>
        /// 显示图片类型
        /// </summary>
        public const string ImageType = "ImageType";

        /// <summary>
        /// 序列播放的帧速率
        /// </summary>
        public const string Fps = "Fps";

        /// <summary>
        /// 图片填充大小
        /// </summary>
        public const string FillAmount = "FillAmount";

        /// <summary>
        /// 序列播放模式
        /// </summary>
        public const string PlayMode = "PlayMode";


        /// <summary>
        /// gif文件路径
        /// </summary>
        public const string GifPath = "GifPath";

        /// <summary>
        /// 填充类型
        /// </summary>
        public const string FillType = "FillType";

        /// <summary>
        /// 图片颜色
        /// </summary>
        public const string Color = "Color";

        /// <summary>
        /// 填充计算方式
        /// </summary>
        public const string FillMethod = "FillMethod";

        /// <summary>
        /// 水平填充方向
        /// </summary>
        public const string OriginHorizontal = "OriginHorizontal";

        /// <summary>
        /// 垂直填充方向
        /// </summary>
        public const string OriginVertical = "OriginVertical";

        /// <summary>
        /// 90度填充方向
        /// </summary>
        public const string Origin90 = "Origin90";

        /// <summary>
        /// 180度填充方向
        /// </summary>
        public const string Origin180 = "Origin180";

        /// <summary>
        /// 360度填充方向
        /// </summary>
        public const string Origin360 = "Origin360";


        /// <summary>
        /// 静态图片
        /// </summary>
        public const string ImageSource = "ImageSource";

        /// <summary>
        /// 动态图片
        /// </summary>
        public const string GifSource = "GifSource";

        /// <summary>
        /// 序列图片
        /// </summary>
        public const string SquenceSprites = "SquenceSprites";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);

            // A non-object node or a null target stops here after the base map has run. This is
            // also where a parent's call ends when the child image it passes is null.
            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            ImageControl.ImageControl info = obj as ImageControl.ImageControl;
            var j = jsonNode.AsObject;
            if (j.HasKey(ImageType))
                info.ImageType = (MeldeLor.UI.ImageType)System.Enum.Parse(typeof(MeldeLor.UI.ImageType), j[ImageType].Value);
            if (j.HasKey(Fps))
                info.Fps = (FrameAnimFpsType)System.Enum.Parse(typeof(FrameAnimFpsType), j[Fps].Value);
            if (j.HasKey(FillAmount))
                info.FillAmount = j[FillAmount].AsFloat;
            if (j.HasKey(PlayMode))
                info.PlayMode = (FrameAnimPlayType)System.Enum.Parse(typeof(FrameAnimPlayType), j[PlayMode].Value);
            if (j.HasKey(GifPath))
                info.GifPath = j[GifPath].Value;
            if (j.HasKey(FillType))
                info.FillType = (FilledType)System.Enum.Parse(typeof(FilledType), j[FillType].Value);
            // Color is a struct, so ColorMap cannot fill a target in place. It is given null,
            // returns the value built from the node, and the cast unboxes it.
            if (j.HasKey(Color))
                info.Color = (UnityEngine.Color)new ColorMap().PopulateObject(null, j[Color]);
            if (j.HasKey(FillMethod))
                info.FillMethod = (UnityEngine.UI.Image.FillMethod)System.Enum.Parse(typeof(UnityEngine.UI.Image.FillMethod), j[FillMethod].Value);
            // All four origin keys may be present together. Each is stored in its own member, so
            // setting one does not clear the others.
            if (j.HasKey(OriginHorizontal))
                info.OriginHorizontal = (UnityEngine.UI.Image.OriginHorizontal)System.Enum.Parse(typeof(UnityEngine.UI.Image.OriginHorizontal), j[OriginHorizontal].Value);
            if (j.HasKey(OriginVertical))
                info.OriginVertical = (UnityEngine.UI.Image.OriginVertical)System.Enum.Parse(typeof(UnityEngine.UI.Image.OriginVertical), j[OriginVertical].Value);
            if (j.HasKey(Origin90))
                info.Origin90 = (UnityEngine.UI.Image.Origin90)System.Enum.Parse(typeof(UnityEngine.UI.Image.Origin90), j[Origin90].Value);
            if (j.HasKey(Origin180))
                info.Origin180 = (UnityEngine.UI.Image.Origin180)System.Enum.Parse(typeof(UnityEngine.UI.Image.Origin180), j[Origin180].Value);
            if (j.HasKey(Origin360))
                info.Origin360 = (UnityEngine.UI.Image.Origin360)System.Enum.Parse(typeof(UnityEngine.UI.Image.Origin360), j[Origin360].Value);
            // The asset maps' return values are ignored, so ImageSource, GifSource and
            // SquenceSprites must already exist on the control; their contents are overwritten
            // from the node.
            if (j.HasKey(ImageSource))
                new AssetSpriteMap().PopulateObject(info.ImageSource, j[ImageSource]);
            if (j.HasKey(GifSource))
                new AssetGifMap().PopulateObject(info.GifSource, j[GifSource]);
            if (j.HasKey(SquenceSprites))
                new AssetGroupSpriteMap().PopulateObject(info.SquenceSprites, j[SquenceSprites]);
            // Placed after the three source maps so OnDeserialized sees the loaded sources as well
            // as the fill and colour settings.
            Common._3dpControl.Control _3dpControl = obj as Common._3dpControl.Control;   //子类没有调用OnDeserialized,故需补偿一次，同时确保是最后一个节点
            if (_3dpControl != null && !_3dpControl.Is3dpControl)
                _3dpControl.OnDeserialized();

            return obj;
        }
    }
}
