using System;

namespace NAssetsDatabase.NEditor
{
    public interface INAssetBrowser
    {
        /// <summary>
        /// Opens the asset browser.
        /// </summary>
        void OpenAssets();

        /// <summary>
        /// 当侦测到Asset绑定动作时, source:被绑定的目标资源， target:尝试绑定的目标 ,int:0 取消  1:绑定成功 -1 非匹配资源
        /// </summary>
        Action<string, int, int> OnAssetBindEvent { get; set; }

        /// <summary>
        /// 打开资源选择器
        /// </summary>
        void OpenAssetFilePicker(IAssetDescription description);
        
        /// <summary>
        /// 资源选择事件
        /// </summary>
        Action<string> OnAssetFileSelectedEvent { get; set; }
    }
}
