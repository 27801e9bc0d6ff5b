/*
 * Finds the controls that share a layer stack by walking the Unity transform hierarchy. It looks
 * upward to the nearest ancestor GameObject that carries a control, and downward to the direct
 * children of a control that carry one. The min and max helpers then scan those controls'
 * LayerIndex values. None of these searches changes the hierarchy.
 */
using System.Collections.Generic;
using Autofac;
using Common._3dpControl;
using UIEditor.Sketchapd;

namespace UIEditor.Control.Layer
{

    /// <summary>
    /// 图层相关控件检索器
    /// </summary>
    [Register(Singleton = true)]
    public class LayerControlFinder : ILayerControlFinder
    {
        /// <summary>
        /// 要检索的控件分组类型
        /// </summary>
        public System.Type SearchGroupType { get; set; }

        /// <summary>
        /// 检索某一个控件下的子控件
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public List<IControl> GetChildrenControls(IControl control)
        {
            // A null control gives null rather than an empty list. Only direct children are
            // visited, and children without a control are skipped, so the list keeps transform
            // order with those gaps removed.
            if (control == null) return null;
            List<IControl> results = new List<IControl>();
            foreach (UnityEngine.Transform transform in control.gameObject.transform)
            {
                IControl child = transform.gameObject.Get3DpControl<IControl>();
                if (child != null) results.Add(child);
            }
            return results;
        }

        /// <summary>
        /// 获得某一个控件的父容器控件
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public IControl GetParentContainer(IControl target)
        {
            // Sketchpads and canvas controls count as roots and have no container. Otherwise the
            // walk starts at the parent, passes over GameObjects without a control, and gives null
            // once it runs past the top of the hierarchy.
            if (target == null || target is Sketchpad || target is CanvasControl.CanvasControl) return null;
            IControl container = null;
            UnityEngine.GameObject go = target.gameObject.transform.parent?.gameObject;
            while (go != null)
            {
                IControl parent = go.Get3DpControl<IControl>();
                if (parent != null)
                {
                    container = parent;
                    break;
                }
                go = go.transform.parent?.gameObject;
            }
            return container;
        }

        /// <summary>
        /// 获得同级控件中图层等级最大的层级等级
        /// </summary>
        /// <param name="controls"></param>
        /// <returns></returns>
        public int GetLayerMaxLevel(List<IControl> controls)
        {
            // Both helpers return 0 for a null or empty list, which cannot be told apart from a
            // real layer 0. For example, [3,1,4] gives 4 here and 1 in GetLayerMinLevel.
            if (controls == null || controls.Count == 0) return 0;
            int max = controls[0].LayerIndex;
            foreach (IControl control in controls)
            {
                if (control.LayerIndex > max) max = control.LayerIndex;
            }
            return max;
        }

        /// <summary>
        /// 获得同级控件中图层等级最小的层级等级
        /// </summary>
        /// <param name="controls"></param>
        /// <returns></returns>
        public int GetLayerMinLevel(List<IControl> controls)
        {
            if (controls == null || controls.Count == 0) return 0;
            int min = controls[0].LayerIndex;
            foreach (IControl control in controls)
            {
                if (control.LayerIndex < min) min = control.LayerIndex;
            }
            return min;
        }
    }
}
