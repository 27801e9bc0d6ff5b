/*
 * Holds one category group: a title plus a container under which category node prefabs are loaded.
 * The presenter is created lazily, either from the public property or from InitPresenter, so
 * outside code can reach it before the view's own setup. InitData asks the presenter to spawn
 * nodes. SpawnCategoryNodeItem loads one node prefab and parents it under the container, returning
 * null if the container is unbound or the load fails.
 */
using UnityEngine;
using UnityEngine.UI;
using NDPluginsKit.UISystem;
using PublicResourcesPlugin.Scripts.View.Base;
using PublicResourcesPlugin.Scripts.Presenter;
using PublicResourcesPlugin.Scripts.Interface;

namespace PublicResourcesPlugin.Scripts.View
{
    public class CategoryNodeRoot : BaseView, ICategroyRootNode
    {
        private Text tvTitle;
        private Transform tfCategoryNode;

        private CategoryRootNodePresenter categoryRootNodePresenter;

        /// <summary>
        /// The getter builds the presenter on first access, and the setter discards any value, so
        /// callers always get this view's own presenter.
        /// </summary>
        public CategoryRootNodePresenter CategoryRootNodePresenter
        {
            get
            {
                if (categoryRootNodePresenter == null)
                {
                    InitPresenter();
                }
                return categoryRootNodePresenter;
            }
            private set { }
        }
        
        /// <summary>
        /// 初始化Presenter
        /// </summary>
        protected override void InitPresenter()
        {
            if (categoryRootNodePresenter == null)
            {
                categoryRootNodePresenter = new CategoryRootNodePresenter(this, gameObject);
            }
        }
        
        protected override void InitData()
        {
            // Relies on the presenter already existing, through InitPresenter or an earlier access
            // to the property.
            categoryRootNodePresenter.SpawnCategoryNode();
        }

        protected override void InitView(FrameworkUIBind uiBind)
        {
            tvTitle = uiBind.GetComponent<Text>("Title");
            tfCategoryNode = uiBind.GetComponent<Transform>("CategoryNode");
        }

        public void SetTvTitle(string strContent)
        {
            if (tvTitle)
            {
                tvTitle.text = strContent;
            }
        }

        public GameObject SpawnCategoryNodeItem()
        {
            GameObject goCategory = null;
            if (tfCategoryNode)
            {
                // Each call loads a new node, so calling it repeatedly adds that many children.
                goCategory = GarreLor.ResFactory.LoadThirdPluginsRes("PublicResourcesPlugin/CategoryNode");
                if (goCategory)
                {
                    //把CategoryNodeItem加载到CategoryNode
                    goCategory.transform.SetParent(tfCategoryNode);
                    // SetParent keeps the world position by default, so local position and scale
                    // are reset to place the node at the container's origin at unit size.
                    goCategory.transform.localPosition = Vector3.zero;
                    goCategory.transform.localScale = Vector3.one;
                }
            }
            return goCategory;
        }
        
        //iOS的审核账号不能有公共资源库为由设置Title的颜色为透明
        public void SetTitleVisible(bool isVisible)
        {
            if (tvTitle)
            {
                Color color = tvTitle.color;
                // Only alpha changes, so the title stays in place and keeps its layout space while
                // invisible.
                color.a = isVisible ? 1f : 0;
                tvTitle.color = color;
            }
        }
    }
}
