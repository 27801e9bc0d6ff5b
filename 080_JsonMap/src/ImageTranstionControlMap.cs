/*
 * Sets an image-transition control's name and path strings and hands its four-block sprite to a
 * nested map that writes into the existing sprite object. Once everything is assigned it triggers
 * OnDeserialized, unless Is3dpControl is true.
 */
using System;

using UnityEngine;

using Autofac;
using SimpleJSON;
using TextEditorControl;

namespace JsonMap
{
    /// <summary>
    /// 图片过渡控件json映射类
    /// </summary>
    [RegisterAttribute(typeof(JsonMap.IMap), typeof(TextEditorControl.ImageTranstionControl))]
    public class ImageTranstionControlMap : ControlMap
    {
        /// <summary>
        /// 图片挂件名字
        /// </summary>
        public const string Name = "Name";

        /// <summary>
        /// 图片文件的路径
        /// </summary>
        public const string Path = "Path";

        /// <summary>
        /// 图片四元素（切片化）
        /// </summary>
        public const string AssetSpriteFourBlock = "AssetSpriteFourBlock";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);

            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;

            TextEditorControl.ImageTranstionControl info = obj as TextEditorControl.ImageTranstionControl;
            var j = jsonNode.AsObject;
            // The literal "Name" has the same text as the Name constant, so the same key is read.
            // Changing the constant alone would not change the key used here.
            if (j.HasKey("Name"))
                info.Name = j["Name"].Value;
            if (j.HasKey(Path))
                info.Path = j[Path].Value;
            if(j.HasKey(AssetSpriteFourBlock))
                new AssetSpriteFourBlockMap().PopulateObject(info.AssetSpriteFourBlock, j[AssetSpriteFourBlock]);

            var _3dpControl = obj as Common._3dpControl.Control;   //子类没有调用OnDeserialized,故需补偿一次，同时确保是最后一个节点
            if (_3dpControl != null)
                if (!_3dpControl.Is3dpControl)
                    _3dpControl.OnDeserialized();

            return obj;
        }
    }
}
