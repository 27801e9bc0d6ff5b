using System;

namespace NAssetsDatabase.NEditor
{
    /// <summary>
    /// NDR案例的数据服务器接口，为NAssetEditor提供数据服务，
    /// 例如获取Asset的ICON缩略图
    /// </summary>
    public interface INAssetEditorDatabase
    {
        /// <summary>
        /// Sends ICONE THUMBNAIL 
        /// </summary>
        void GetAssetAsync<T>(string identifier, Action<T> callback) where T : class;
    }
}
