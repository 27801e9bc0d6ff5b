namespace PriviZo.Common.ResourceManager
{
    /// <summary>
    /// 图片资产: a cached image file (every image but GIF).
    /// </summary>
    public class TextureAsset : FileAsset
    {
        public TextureAsset(string uniqueId, string resPath)
            : base(uniqueId, resPath)
        {

        }
    }
}
