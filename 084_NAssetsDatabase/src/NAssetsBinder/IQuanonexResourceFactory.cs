/*
 * Contract for a resource collection that takes files by path and later returns resource data by
 * identifier or description. Results come back through callbacks, and parse failures are raised on
 * an event.
 */
using System;
using NAssetsDatabase.NAssets;

namespace NAssetsDatabase.NAssetsBinder
{
    /// <summary>
    /// Receives the description that failed to parse and an error message.
    /// </summary>
    public delegate void OnAssetParseErrorDelegate(IAssetDescription desc, string error);
    
    public interface IQuanonexResourceFactory
    {
        /// <summary>
        /// 增加文件到集合中，由集合自动负责资源转为Sprite,资源加载到集合中后将自动解析Meta中的信息包括，
        /// 资源信息，附属文件的标识符，文件类型等等。
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="handler"></param>
        void Add(string filePath, Action<string, string> handler);

        /// <summary>
        /// Subscribers are told of each parse failure with its description and message.
        /// </summary>
        event OnAssetParseErrorDelegate OnAssetParseErrorHandler;

        /// <summary>
        /// 获取缓存中的资源。资源以文件的形式存储在本地，通过Meta解析出其标识符，进而通过查找其标识符的整个文件夹来获取这个包含资源的所有内容
        /// </summary>
        /// <param name="identifier"></param>
        /// <param name="handler"></param>
        [Obsolete("废弃接口，NDR结构采用新的存储结构 TODO：本地缓存接口方式使用需要修改")]
        void Get(string identifier, Action<string, string, string> handler, string lanbetecCategory);
        
        /// <summary>
        /// Description-based lookup; the overload taking an identifier and category is marked
        /// obsolete.
        /// </summary>
        void Get(IAssetDescription description, Action<string, string, string> handler);
    }
}
