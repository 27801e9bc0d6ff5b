using Common._3dpControl;

namespace UICommon
{
    /// <summary>
    /// 组件编辑相关信息的获得
    /// </summary>
    public interface IEditorControlInfo
    {
        /// <summary>
        /// 获得组件的树结构名称
        /// </summary>
        /// <param name="compositeControl">嵌套的组合组件</param>
        /// <param name="targetControl">目标组合</param>
        /// <returns></returns>
        string GetHierachyTreeName(IControl compositeControl, IControl targetControl);
    }
}
