using UnityEngine;

namespace PriviZo.Common.ResourceManager
{
    /// <summary>
    /// GIF资产
    /// </summary>
    public class GifAsset : FileAsset
    {
        //构造函数
        public GifAsset(string uniqueId, string resPath)
            : base(uniqueId, resPath)
        {

        }

        /// <summary>
        /// 获取某帧的纹理
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Texture2D GetFrameTexture(int index)
        {
            return null;
        }
    }
}
