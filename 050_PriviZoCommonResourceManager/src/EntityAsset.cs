namespace PriviZo.Common.ResourceManager
{
    /// <summary>
    /// 实体资产: an asset backed by a cached copy on disk (file or folder) at ResPath.
    /// </summary>
    public class EntityAsset : ResourceAsset
    {
        //缓存副本的路径
        private string resPath = string.Empty;
        public string ResPath
        {
            get
            {
                return resPath;
            }
        }

        public EntityAsset(string uniqueId, string resPath)
            : base(uniqueId)
        {
            this.resPath = resPath;
        }
    }
}
