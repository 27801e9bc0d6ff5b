using UnityEngine;

namespace UIEditor.QuanonexResourceFactory
{
    /// <summary>
    /// 为结点的网络协议处理工厂
    /// </summary>
    public interface IQuanonexResourceFactory
    {
        /// <summary>
        /// 是否一个合法的结点
        /// </summary>
        /// <param name="extension">文件扩展名</param>
        /// <returns></returns>
        bool CanHandle(string extension);
        /// <summary>
        /// 处理结点
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="loadFinished">加载完成回调</param>
        void Handle(string filePath,System.Action<bool, GameObject> loadFinished);
    }
}
