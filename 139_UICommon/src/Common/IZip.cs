namespace Common
{
    /// <summary>
    /// 解压，压缩接口，目前禁用对接新unity zip解释解压库
    /// </summary>
    public interface IZip
    {
        /// <summary>
        /// 生成zip文件
        /// </summary>
        /// <param name="zipFileName">指定生成的zip文件</param>
        /// <param name="sourceDirectory">指定待生成的文件或目录</param>
        void Create(string zipFileName, string sourceDirectory);

        /// <summary>
        /// 解压
        /// </summary>
        /// <param name="zipFileName">zip文件</param>
        /// <param name="targetDirectory">目的目录</param>
        void Extract(string zipFileName, string targetDirectory);
    }
}
