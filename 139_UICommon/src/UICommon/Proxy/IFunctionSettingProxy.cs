using UnityEngine;

namespace UICommon.Proxy
{
    /// <summary>
    /// Read-only switches. Callers can query these features but cannot turn them on or off here.
    /// </summary>
    public interface IFunctionSettingProxy
    {
        /// <summary>
        /// 指示布局小工具是否启用
        /// </summary>
        bool IsUse3DpOperationPanel { get; }

        /// <summary>
        /// 指示本地资源绑定功能是否启用
        /// </summary>
        bool IsLocalAssetsBindingEnable { get; }

        /// <summary>
        /// 指示皮肤系统内是否使用了unity原生skin
        /// </summary>
        bool IsUseUnityNativeSkin { get; }
    }
}
