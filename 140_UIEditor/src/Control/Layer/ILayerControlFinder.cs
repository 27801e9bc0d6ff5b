using System;
using System.Collections.Generic;
using Common._3dpControl;
using UIEditor.Sketchapd;

namespace UIEditor.Control.Layer
{
    /// <summary>
    /// 图层相关控件检索器
    /// </summary>
    public interface ILayerControlFinder
    {
        /// <summary>
        /// 要检索的控件分组类型
        /// </summary>
        Type SearchGroupType { get; set; }

        /// <summary>
        /// 检索某一个控件下的子控件
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        List<IControl> GetChildrenControls(IControl control);
        /// <summary>
        /// 获得某一个控件的父容器控件
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        IControl GetParentContainer(IControl control);

        /// <summary>
        /// 获得同级控件中图层等级最大的层级等级
        /// </summary>
        /// <param name="controls"></param>
        /// <returns></returns>
        int GetLayerMaxLevel(List<IControl> controls);

        /// <summary>
        /// 获得同级控件中图层等级最小的层级等级
        /// </summary>
        /// <param name="controls"></param>
        /// <returns></returns>
        int GetLayerMinLevel(List<IControl> controls);
    }
}
