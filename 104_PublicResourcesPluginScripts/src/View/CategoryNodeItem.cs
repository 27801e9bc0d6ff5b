/*
 * Shows one first-level category node as a toggle. When its parent has a ToggleGroup, the toggle
 * joins that group. Turning the toggle on swaps the plain label for the highlighted label and
 * background, then reports the node's ClassifyInfo through the delegate given to
 * SetFrontCategoryItem. SetFrontCategoryItem also hands the ClassifyInfo to the presenter, so
 * InitPresenter must have run before it is called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using NDPluginsKit.UISystem;
using PublicResourcesPlugin.Scripts.Presenter;
using PublicResourcesPlugin.Scripts.View.Base;
using Newtonsoft.Json.Linq;
using PublicResourcesPlugin.Scripts.Common;
using PublicResourcesPlugin.Scripts.Common.Mobile;
using PublicResourcesPlugin.Scripts.Interface;

namespace PublicResourcesPlugin.Scripts.View
{
    public class CategoryNodeItem : BaseView,ICategoryNodeItem
    {
        private Toggle tgNode;
        private Text tvName;
        private Text tvClickName;
        private Image igBg;

        private CategoryNodeItemPresenter categoryNodeItemPresenter;
        private ClassifyInfo classifyInfo;

        /// <summary>
        /// Typed as object, but this item always passes its ClassifyInfo.
        /// </summary>
        public delegate void OnNodeValueChange(object frontCategoryItem);

        private OnNodeValueChange onNodeChangeDelegate;

        public void SetFrontCategoryItem(ClassifyInfo classifyInfo,OnNodeValueChange onNodeChangeDelegate)
        {
            this.classifyInfo = classifyInfo;
            this.onNodeChangeDelegate = onNodeChangeDelegate;
            
            // The presenter is created in InitPresenter, so calling this earlier throws a
            // NullReferenceException.
            categoryNodeItemPresenter.SetPresenterData(classifyInfo);
        }

        protected override void InitView(FrameworkUIBind uiBind)
        {
            //获取父物体的ToggleGroup组件
            ToggleGroup toggleGroup = GetComponentInParent<ToggleGroup>();

          
            // Without a parent ToggleGroup, tgNode stays null. No listener is then attached, and
            // SetToggleState changes only the background.
            if (toggleGroup)
            {
                //获取Toggle组件
                tgNode = GetComponent<Toggle>();
                tgNode.group = toggleGroup;
            }
            
            tvName = uiBind.GetComponent<Text>("Label");
            tvClickName = uiBind.GetComponent<Text>("ClickLabel");
            igBg = uiBind.GetComponent<Image>("Background");
        }

        protected override void InitListener()
        {
            if (tgNode)
            {
                tgNode.onValueChanged.AddListener(OnToggleValueChange);
            }
        }

        protected override void InitPresenter()
        {
            categoryNodeItemPresenter = new CategoryNodeItemPresenter(this, gameObject);
        }

        /// <summary>
        /// 节点改变时回调
        /// </summary>
        /// <param name="isOn"></param>
        private void OnToggleValueChange(bool isOn)
        {
            igBg.gameObject.SetActive(isOn);
            tvName.gameObject.SetActive(!isOn);
            tvClickName.gameObject.SetActive(isOn);
            // Only turning on reports the node; turning off just restores the plain label, so a
            // deselected sibling never fires the delegate.
            if (isOn && onNodeChangeDelegate != null)
            {
                onNodeChangeDelegate(classifyInfo);
            }
        }

        /// <summary>
        /// 设置一级分类节点Toggle选中状态，公共资源刷新时使用
        /// </summary>
        /// <param name="isOn">true: 转换为选中状态</param>
        public void SetToggleState(bool isOn)
        {
            // Setting isOn raises onValueChanged only when the value changes, which runs
            // OnToggleValueChange and can fire the delegate. Example: the node is off and
            // SetToggleState(true) is called, so the labels swap and classifyInfo is reported; if
            // the node is already on, only the background is set.
            igBg.gameObject.SetActive(isOn);
            if (tgNode)
            {
                tgNode.isOn = isOn;
            }
        }

        /// <summary>
        /// 设置一级分类节点的名称
        /// </summary>
        /// <param name="strName">节点名称</param>
        public void SetNodeName(string strName)
        {
            if (tvName)
            {
                // Both labels get the same text so the name is unchanged whichever one the toggle
                // state shows.
                tvName.text = strName;
                tvClickName.text = strName;
            }
        }
    }
}
