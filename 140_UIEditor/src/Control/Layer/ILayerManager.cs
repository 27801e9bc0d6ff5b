using UnityEngine;

namespace UIEditor.Control.Layer
{
    /// <summary>
    /// 图层管理器
    /// </summary>
    public interface ILayerManager
    {
        /// <summary>
        /// This is raised after a layer move, with the control's new sibling index.
        /// </summary>
        event System.Action<GameObject, int> GameObjectOrderChangedEvent;
        /// <summary>
        /// The index is a sibling position among controls in the same container, not a layer
        /// number.
        /// </summary>
        void SetGameObjectOrder(UnityEngine.GameObject go, int index);
        /// <summary>
        /// 控件检索器
        /// </summary>
        ILayerControlFinder Finder { get; set; }

        /// <summary>
        /// This sets a layer number, and the sibling position is worked out from it.
        /// </summary>
        void UpdateLevel(Common._3dpControl.IControl control, int newLayer);
        /// <summary>
        /// 图层相关，降低一个图层
        /// </summary>
        /// <param name="control"></param>
        void SetLowerLevel(Common._3dpControl.IControl control);
        /// <summary>
        /// 图层相关，设置最低等级
        /// </summary>
        /// <param name="control"></param>
        void SetLowestLevel(Common._3dpControl.IControl control);
        /// <summary>
        /// 图层相关,提高一个图层
        /// </summary>
        /// <param name="control"></param>
        void SetToperLevel(Common._3dpControl.IControl control);
        /// <summary>
        /// 图层相关，把图层提到最顶端
        /// </summary>
        /// <param name="control"></param>
        void SetTopestLevel(Common._3dpControl.IControl control);
        /// <summary>
        /// 生成,设置图层
        /// </summary>
        /// <param name="control"></param>
        void SetNewControlLayer(Common._3dpControl.IControl control);
    }
}
