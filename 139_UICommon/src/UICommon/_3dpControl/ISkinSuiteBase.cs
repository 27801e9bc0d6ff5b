using UnityEngine;

namespace UICommon._3dpControl
{
    /// <summary>
    ///     皮肤资源包接口
    /// </summary>
    public interface ISkinSuiteBase
    {
        /// <summary>
        ///     强制刷新皮肤
        /// </summary>
        void ForceApply(GameObject target);
    }
}
