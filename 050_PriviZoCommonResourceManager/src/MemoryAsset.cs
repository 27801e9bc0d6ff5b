namespace PriviZo.Common.ResourceManager
{
    /// <summary>
    /// 内存资产: bytes kept in memory, with no cached copy on disk.
    /// </summary>
    public class MemoryAsset : ResourceAsset
    {
        private byte[] bytes;
        public byte[] Bytes
        {
            get
            {
                return bytes;
            }
        }

        public MemoryAsset(string uniqueId, byte[] bytes)
            : base(uniqueId)
        {
            this.bytes = bytes;
        }
    }
}
