/*
 * Adds two sprite-related parts of a UnityImageExtend to the image map: the sprite block and the
 * image source. Each part is filled in place by its own asset map.
 */
using Autofac;
using Common;
using Common._3dpControl;
using SliderControl;
using SimpleJSON;

namespace JsonMap
{
    [Register(typeof(IMap), typeof(UnityImageExtend))]
    public class UnityImageExtendMap : UnityImageMap
    {
        #region Define json key

        public const string AssetSpriteBlock = "AssetSpriteBlock"; // Image Sprite 9 Block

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
            // Runs the full UnityImageMap pass first, including that pass's own OnDeserialized
            // call. For a non-3dp control, OnDeserialized therefore runs there and again at the
            // end of this method.
            base.PopulateObject(obj, jsonNode);
            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            UnityImageExtend unityImage = obj as UnityImageExtend;
            JSONObject jsonObject = (JSONObject)jsonNode;

            if (jsonObject.HasKey(AssetSpriteBlock))
            {
                new AssetSpriteBlockMap().PopulateObject(unityImage.AssetSpriteBlock, jsonObject[AssetSpriteBlock]);
            }

            if (jsonObject.HasKey(ImageSource))
            {
                // UnityImageMap also reads the same "ImageSource" key during the base pass.
                new AssetSpriteMap().PopulateObject(unityImage.ImageSource, jsonObject[ImageSource]);
            }
            Control component = obj as Control;
            if(component != null
                && !component.Is3dpControl)
                component.OnDeserialized();
            return obj;
        }

        #endregion
    }
}
