using UnityEngine;

namespace UICommon._3dpControl
{
    /// <summary>
    /// 动态控件工厂
    /// </summary>
    public interface IDynamicControlSetter
    {
        /// <summary>
        /// Takes the GameObject rather than an IControl.
        /// </summary>
        void SetInternal(GameObject objControl, bool iinternal);
    }
}
