/*
 * Keeps each control's LayerIndex in step with its position among sibling controls. Every public
 * operation collects the controls under the target's nearest container and copies their LayerIndex
 * values into a list of ints. It then asks LayerHelper for a LayerResult holding a new layer
 * number and a new position in that list. The manager writes the layer back to the control, has
 * the scene manager reorder the GameObject, and refreshes box sizes across the whole sketchpad.
 * Apart from SetNewControlLayer, it then raises GameObjectOrderChangedEvent or LayerIndexChanged.
 * LayerHelper reads the list as rising in layer from first to last sibling.
 */
using System.Collections.Generic;
using Autofac;
using Common._3dpControl;
using Common.Sketchpads;
using UIEditor.Control.Editable;
using UIEditor.Sketchapd;
using UnityEngine;

namespace UIEditor.Control.Layer
{
    /// <summary>
    /// 图层管理器
    /// </summary>
    [Register(Singleton = true)]
    public class LayerManager : ILayerManager
    {
        readonly Common.ISceneManager _sceneManager;

        /// <summary>
        /// 控件检索器
        /// </summary>
        public ILayerControlFinder Finder
        {
            get;
            set;
        }

        /// <summary>
        /// Carries the moved GameObject and its new position in the sibling-control list. It is
        /// raised by UpdateLevel and by the four step and extreme moves.
        /// </summary>
        public event System.Action<GameObject, int> GameObjectOrderChangedEvent;
        /// <summary>
        /// This is a plain delegate field rather than an event, so any holder can assign or invoke
        /// it. In this class only SetGameObjectOrder invokes it.
        /// </summary>
        public System.Action LayerIndexChanged;

        LayerHelper _layerHelper;

        public LayerManager(ILayerControlFinder finder, Common.ISceneManager sceneManager)
        {
            Finder = finder;
            _sceneManager = sceneManager;
            Finder.SearchGroupType = typeof(ContainerControl.ContainerControl);
            _layerHelper = new LayerHelper();
        }

        /// <summary>
        /// Returns the direct children of the target's nearest ancestor control, in transform order
        /// and including the target itself. It throws on a null control or Finder. It yields an
        /// empty list for a Sketchpad, a CanvasControl or a control with no ancestor control, which
        /// makes every caller return early.
        /// </summary>
        private List<IControl> GetSameLevelControls(IControl control)
        {
            if (control == null) throw new System.ArgumentNullException("control");
            if (Finder == null) throw new System.ArgumentNullException("Finder");
            IControl parentContainer = Finder.GetParentContainer(control);
            if (parentContainer == null) return new List<IControl>();
            else return Finder.GetChildrenControls(parentContainer);
        }

        /// <summary>
        /// 更新控件的等级
        /// </summary>
        /// <param name="target"></param>
        /// <param name="newLayer"></param>
        public void UpdateLevel(IControl target, int newLayer)
        {
            // A null target or a GameObject with no parent returns quietly here, before
            // GetSameLevelControls could throw.
            if (target == null || !target.gameObject.transform.parent) return;
            List<IControl> samelevelcontrols = GetSameLevelControls(target);
            if (samelevelcontrols == null || samelevelcontrols.Count == 0) return;
            List<int> indexs = GetControlLayerIndexs(samelevelcontrols);
            // FindIndex gives -1 when a plain GameObject sits between the target and its
            // container, since the target is then not a direct child. In that case the helper
            // returns null and nothing changes.
            int index = samelevelcontrols.FindIndex(o => o == target);
            // Example: with layers [1,3,5,7], the target at 3 and newLayer 4, the backward scan
            // stops at layer 3 in slot 1. The result is layer 4 at position 2.
            var result = _layerHelper.SetLayerIndex(indexs, index, newLayer);
            if (result == null) return;
            target.LayerIndex = result.LayerIndex;
            SetSiblingIndex(target, result.SiblingIndex);

            OnGameObjectOrderChanged(target.gameObject, result.SiblingIndex);
        }

        public void OnGameObjectOrderChanged(GameObject go,int index)
        {
            GameObjectOrderChangedEvent?.Invoke(go, index);
        }

        /// <summary>
        /// 设置对象顺序
        /// </summary>
        /// <param name="go"></param>
        public void SetGameObjectOrder(UnityEngine.GameObject go,int index)
        {
            // Here index is the wanted position in the sibling-control list.
            // LayerHelper.SetSiblingIndex derives a layer that fits the new neighbours.
            IControl control = go.Get3DpControl<IControl>();
            if (control == null) return;
            List<IControl> samelevelcontrols = GetSameLevelControls(control);
            if (samelevelcontrols == null || samelevelcontrols.Count == 0) return;
            List<int> indexs = GetControlLayerIndexs(samelevelcontrols);
            int controlIndex = samelevelcontrols.FindIndex(c => c.gameObject == go);
            var result = _layerHelper.SetSiblingIndex(indexs, controlIndex, index);
            if (result == null) return;
            control.LayerIndex = result.LayerIndex;
            SetSiblingIndex(control, result.SiblingIndex);

            LayerIndexChanged?.Invoke();
        }

        /// <summary>
        /// The index is a position among sibling controls, not a raw transform child index. After
        /// the reorder, box sizes are refreshed for every control on the sketchpad, not just the
        /// moved one.
        /// </summary>
        private void SetSiblingIndex(IControl target, int index)
        {
            _sceneManager.SetGameObjectOrder(target.gameObject, index);
            UpdateBoxSize(target);
        }

        private void UpdateBoxSize(IControl target)
        {
            var skpad = SketchpadHelper.GetSketchpad(target.gameObject);
            // This runs after the reorder and after LayerIndex was written, so a control with no
            // sketchpad ancestor is already moved when this throws.
            if (skpad == null) throw new System.NotSupportedException("控件未挂载在窗口下");
            // Box sizes are refreshed only when an IContextAdapter is registered; otherwise this
            // step is skipped.
            if (DependencyInjection.Container.IsRegistered<IContextAdapter>())
            {
                var context = DependencyInjection.Container.Resolve<IContextAdapter>();
                List<IControl> controls=new List<IControl>(skpad.Transform.gameObject.GetAllControls());
                foreach (var control in controls)
                {
                    // This gives the first entry with the same GameObject, which equals the loop
                    // position unless two entries share a GameObject.
                    int index= controls.FindIndex(c => c.gameObject.Equals(control.gameObject));
                    context.UpdateBoxSize(skpad,control.gameObject,index);
                }
            }
        }

        /// <summary>
        /// 图层相关，降低一个图层
        /// </summary>
        /// <param name="target"></param>
        public void SetLowerLevel(IControl target)
        {
            // A null target throws ArgumentNullException from GetSameLevelControls here, whereas
            // UpdateLevel returns.
            List<IControl> controls = GetSameLevelControls(target);
            if (controls == null || controls.Count == 0) return;
            List<int> indexs = GetControlLayerIndexs(controls);
            int controlIndex = controls.FindIndex(o => o == target);
            // Example: layers [1,3,5] with the target at 2. The copy becomes [1,3,4], the target
            // moves to position 1, and its layer becomes 1+1=2.
            var result = _layerHelper.SetLowerLevel(indexs, controlIndex);
            if (result == null) return;
            target.LayerIndex = result.LayerIndex;
            SetSiblingIndex(target, result.SiblingIndex);

            OnGameObjectOrderChanged(target.gameObject, result.SiblingIndex);
        }

        /// <summary>
        /// 图层相关，设置最低等级
        /// </summary>
        /// <param name="target"></param>
        public void SetLowestLevel(IControl target)
        {
            List<IControl> controls = GetSameLevelControls(target);
            if (controls == null || controls.Count == 0) return;
            List<int> indexs = GetControlLayerIndexs(controls);
            int controlIndex = controls.FindIndex(o => o == target);
            // Example: layers [2,4,6] with the target at 2 gives layer 1 (first layer minus one,
            // never below 0) at position 0.
            var result = _layerHelper.SetLowestLevel(indexs, controlIndex);
            if (result == null) return;
            target.LayerIndex = result.LayerIndex;
            SetSiblingIndex(target, result.SiblingIndex);

            OnGameObjectOrderChanged(target.gameObject, result.SiblingIndex);
        }

        /// <summary>
        /// 图层相关,提高一个图层
        /// </summary>
        /// <param name="target"></param>
        public void SetToperLevel(IControl target)
        {
            List<IControl> controls = GetSameLevelControls(target);
            if (controls == null || controls.Count == 0) return;
            List<int> indexs = GetControlLayerIndexs(controls);
            int controlIndex = controls.FindIndex(o => o == target);
            // Example: layers [1,3,5,7] with the target at 1. The copy becomes [1,4,5,7], the
            // target moves to position 2, and its layer becomes 5+1=6, which stays under the 7. A
            // step onto the last position copies the top layer instead.
            var result = _layerHelper.SetToperLevel(indexs, controlIndex);
            if (result == null) return;
            target.LayerIndex = result.LayerIndex;
            SetSiblingIndex(target, result.SiblingIndex);

            OnGameObjectOrderChanged(target.gameObject, result.SiblingIndex);
        }

        /// <summary>
        /// 图层相关，把图层提到最顶端
        /// </summary>
        /// <param name="target"></param>
        public void SetTopestLevel(IControl target)
        {
            List<IControl> controls = GetSameLevelControls(target);
            if (controls == null || controls.Count == 0) return;
            List<int> indexs = GetControlLayerIndexs(controls);
            int controlIndex = controls.FindIndex(o => o == target);
            // Example: layers [1,3,5,7] with the target at 0 gives position 3 with layer 7, equal
            // to the previous top control's layer.
            var result = _layerHelper.SetTopestLevel(indexs, controlIndex);
            if (result == null) return;
            target.LayerIndex = result.LayerIndex;
            SetSiblingIndex(target, result.SiblingIndex);

            OnGameObjectOrderChanged(target.gameObject, result.SiblingIndex);
        }

        /// <summary>
        /// Places a newly added control above its siblings. Removing the target from the list first
        /// keeps its own LayerIndex out of the count. With sibling layers [2,4,6] it gets layer 7
        /// at position 3; as an only child it gets layer 1 at position 0. No event is raised.
        /// </summary>
        public void SetNewControlLayer(IControl target)
        {
            List<IControl> controls = GetSameLevelControls(target);
            if (controls == null || controls.Count == 0) return;
            //要将新创建的逻辑空间给去掉
            controls.Remove(target);
            List<int> indexs = GetControlLayerIndexs(controls);
            var result = _layerHelper.GetNewControlLayer(indexs);
            if (result == null) return;
            target.LayerIndex = result.LayerIndex;
            SetSiblingIndex(target, result.SiblingIndex);
        }

        /// <summary>
        /// LayerHelper increments, decrements and reorders this copy in place. That leaves the
        /// controls' own values untouched until a result is written back.
        /// </summary>
        private List<int> GetControlLayerIndexs(List<IControl> controls)
        {
            List<int> indexs = new List<int>();
            foreach (IControl control in controls) indexs.Add(control.LayerIndex);
            return indexs;
        }
    }

    /// <summary>
    /// Pairs the layer number a control should take with its position in the sibling-control list;
    /// ToString gives, for example, 6,2.
    /// </summary>
    public class LayerResult
    {
        public int LayerIndex { get; set; }
        public int SiblingIndex { get; set; }

        public LayerResult(int layerIndex, int siblingIndex)
        {
            LayerIndex = layerIndex;
            SiblingIndex = siblingIndex;
        }

        public override string ToString()
        {
            return LayerIndex + "," + SiblingIndex;
        }
    }

    /// <summary>
    /// 图层辅助类，主要用于计算图层相关参数
    /// </summary>
    public class LayerHelper
    {
        /// <summary>
        /// 设置图层编号
        /// </summary>
        /// <param name="layerIndexs">所有的图层编号集合</param>
        /// <param name="index">图层编号集合中要更新的图层位置</param>
        /// <param name="layerIndex">新的图层编号</param>
        /// <returns></returns>
        public LayerResult SetLayerIndex(List<int> layerIndexs, int index, int layerIndex)
        {
            // Returns null for an empty list or an index outside it. The starting result
            // (layerIndex, index) stands when the layer is unchanged. Lowering scans back for the
            // first sibling at or below the new layer and lands just after it, or at 0. Raising
            // scans forward for the first sibling above it and lands just before it, or at the
            // end.
            if (layerIndexs == null || layerIndexs.Count == 0 || index < 0 || index > layerIndexs.Count - 1) return null;
            LayerResult result = new LayerResult(layerIndex, index);
            int oldValue = layerIndexs[index];
            if (oldValue > layerIndex)
            {
                for (int i = index - 1; i >= 0; i--)
                {
                    int temp = layerIndexs[i];
                    if (temp <= layerIndex)
                    {
                        result.LayerIndex = layerIndex;
                        result.SiblingIndex = i + 1;
                        break;
                    }
                    else
                    {
                        if (i == 0)
                        {
                            result.LayerIndex = layerIndex;
                            result.SiblingIndex = 0;
                        }
                    }
                }
            }
            else if (oldValue < layerIndex)
            {
                if (index == layerIndexs.Count - 1)
                {
                    result.LayerIndex = layerIndex;
                    result.SiblingIndex = layerIndexs.Count - 1;
                }
                else
                {
                    for (int i = index + 1; i < layerIndexs.Count; i++)
                    {
                        int temp = layerIndexs[i];
                        if (layerIndex < temp)
                        {
                            result.LayerIndex = layerIndex;
                            result.SiblingIndex = i - 1;
                            break;
                        }
                        else if (layerIndex == temp)
                        {
                            // Equal layers: this loop skips the run of same-layer siblings.
                            // Example: [1,4,4,9], index 0, new layer 4 stops at 9 in slot 3,
                            // giving position 2, after both 4s.
                            while (layerIndex == temp)
                            {
                                if (i < layerIndexs.Count - 1) temp = layerIndexs[++i];
                                else break;
                            }
                            result.LayerIndex = layerIndex;
                            result.SiblingIndex = i - 1;
                            break;
                        }
                        else
                        {
                            if (i == layerIndexs.Count - 1 && layerIndex >= temp)
                            {
                                result.LayerIndex = layerIndex;
                                result.SiblingIndex = layerIndexs.Count - 1;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 获得新创建的控件的图层
        /// </summary>
        /// <param name="layerIndexs">所有的图层编号集合</param>
        /// <returns></returns>
        public LayerResult GetNewControlLayer(List<int> layerIndexs)
        {
            // The last entry counts as the highest because the list rises. The position equals the
            // count, one past every existing sibling.
            LayerResult result = new LayerResult(1, 0);
            if(layerIndexs == null || layerIndexs.Count == 0) return result;
            result.LayerIndex = layerIndexs[layerIndexs.Count - 1] + 1;
            result.SiblingIndex = layerIndexs.Count;
            return result;
        }

        /// <summary>
        /// 设置图层节点的位置
        /// </summary>
        /// <param name="layerIndexs">图层节点集合</param>
        /// <param name="index">图层节点在集合中的位置</param>
        /// <param name="newIndex">图层节点新的位置</param>
        public LayerResult SetSiblingIndex(List<int> layerIndexs, int index, int newIndex)
        {
            // Returns null unless both positions lie inside the list. A move to 0 takes the first
            // layer minus one, floored at 0. A move to the last slot copies the last layer. Other
            // moves go through Insert, and staying put clamps the current layer between its
            // neighbours.
            if (layerIndexs == null || layerIndexs.Count == 0 || index < 0 || index > layerIndexs.Count - 1 || newIndex < 0 || newIndex > layerIndexs.Count - 1) return null;
            LayerResult result = new LayerResult(layerIndexs[index], newIndex);
            if (newIndex < index)
            {
                if (newIndex == 0)
                {
                    result.LayerIndex = layerIndexs[0] - 1;
                    if (result.LayerIndex < 0) result.LayerIndex = 0;
                }
                else
                {
                    result.LayerIndex = Insert(layerIndexs, index, newIndex);
                }
            }
            else if (newIndex > index)
            {
                if (newIndex == layerIndexs.Count - 1)
                {
                    result.LayerIndex = layerIndexs[layerIndexs.Count - 1];
                }
                else
                {
                    result.LayerIndex = Insert(layerIndexs, index, newIndex);
                }
            }
            else
            {
                //处理层级不变
                int minIndex = newIndex - 1;
                if (minIndex < 0) minIndex = 0;
                int maxIndex = newIndex + 1;
                if (maxIndex > layerIndexs.Count - 1) maxIndex = layerIndexs.Count - 1;
                // At either end, the control's own slot supplies one of the two bounds.
                result.LayerIndex = Mathf.Clamp(result.LayerIndex, layerIndexs[minIndex], layerIndexs[maxIndex]);
            }
            return result;
        }

        /// <summary>
        /// 图层相关，降低一个图层
        /// </summary>
        /// <param name="layerIndexs">所有图层集合</param>
        /// <param name="index">当前要处理的图层位置</param>
        public LayerResult SetLowerLevel(List<int> layerIndexs, int index)
        {
            // A null list throws on Count. The decrement applies to the copy: at position 0 it is
            // the result, floored at 0. Elsewhere SetSiblingIndex swaps the target with the
            // sibling below and recomputes the layer from the new neighbours.
            if (index < 0 || index > layerIndexs.Count - 1) return null;
            layerIndexs[index]--;
            if (index == 0)
            {
                int newIndex = layerIndexs[index];
                if (newIndex < 0) newIndex = 0;
                return new LayerResult(newIndex, index);
            }
            else
            {
                int newIndex = index - 1;
                if (newIndex < 0) newIndex = 0;
                return SetSiblingIndex(layerIndexs, index, newIndex);
            }
        }

        /// <summary>
        /// 图层相关，设置最低等级
        /// </summary>
        /// <param name="layerIndexs">所有图层集合</param>
        /// <param name="index">当前要处理的图层位置</param>
        public LayerResult SetLowestLevel(List<int> layerIndexs, int index)
        {
            return SetSiblingIndex(layerIndexs, index, 0);
        }

        /// <summary>
        /// 图层相关,提高一个图层
        /// </summary>
        /// <param name="layerIndexs">所有图层集合</param>
        /// <param name="index">当前要处理的图层位置</param>
        public LayerResult SetToperLevel(List<int> layerIndexs, int index)
        {
            if (index < 0 || index > layerIndexs.Count - 1) return null;
            // At the last position the incremented layer is returned as is, so [1,3,5] at 2 gives
            // layer 6 at 2. Elsewhere the target swaps with the sibling above.
            layerIndexs[index]++;
            if (index == layerIndexs.Count - 1)
            {
                return new LayerResult(layerIndexs[index], index);
            }
            else
            {
                int newIndex = index + 1;
                if (newIndex > layerIndexs.Count - 1) newIndex = layerIndexs.Count - 1;
                return SetSiblingIndex(layerIndexs, index, newIndex);
            }
        }


        /// <summary>
        /// 图层相关，把图层提到最顶端
        /// </summary>
        /// <param name="layerIndexs">所有图层集合</param>
        /// <param name="index">当前要处理的图层位置</param>
        public LayerResult SetTopestLevel(List<int> layerIndexs, int index)
        {
            // A control already on top takes the equal-position branch, so its layer is only
            // clamped against the one below.
            return SetSiblingIndex(layerIndexs, index, layerIndexs.Count - 1);
        }

        /// <summary>
        /// Moves the value from index to newIndex, then gives it the layer just above its new lower
        /// neighbour, stepping back one if that exceeds the upper neighbour. Callers reach this
        /// only with newIndex from 1 to Count-2, so both reads stay in range. Example: [4,4,9],
        /// moving 2 to 1, gives [4,9,4]; 5 exceeds 4, so the layer is 4.
        /// </summary>
        private int Insert(List<int> layerIndexs, int index, int newIndex)
        {
            int value = layerIndexs[index];
            layerIndexs.RemoveAt(index);
            layerIndexs.Insert(newIndex, value);
            int minIndex = newIndex - 1;
            value = (layerIndexs[minIndex] + 1);
            int maxIndex = newIndex + 1;
            if (value > layerIndexs[maxIndex]) value--;
            return value;
        }
    }
}
