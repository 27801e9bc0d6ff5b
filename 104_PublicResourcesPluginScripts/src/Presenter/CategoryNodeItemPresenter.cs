/*
 * Fills one category-tree node view from a ClassifyInfo: the presenter keeps the view interface it
 * was built with and, when given data, pushes the category's name to it.
 */
using PublicResourcesPlugin.Scripts.Common.Mobile;
using PublicResourcesPlugin.Scripts.Interface;
using UnityEngine;
using UnityEngine.UI;

namespace PublicResourcesPlugin.Scripts.Presenter{

    public class CategoryNodeItemPresenter{
        private GameObject categoryNodeGo;
        private ICategoryNodeItem iCategoryNodeItem;
        /// <summary>
        /// 名称
        /// </summary>
        private ClassifyInfo classifyInfo;

        /// <summary>
        /// 图书分类节点item的构造函数
        /// </summary>
        /// <param name="iCategoryNodeItem">目录节点item的接口</param>
        /// <param name="categoryNodeGo">图书分类节点item对应的GameObject</param>
        public CategoryNodeItemPresenter(ICategoryNodeItem iCategoryNodeItem, GameObject categoryNodeGo){
            this.iCategoryNodeItem = iCategoryNodeItem;
            this.categoryNodeGo = categoryNodeGo;
        }

        /// <summary>
        /// 给图书分类节点item赋值
        /// </summary>
        /// <param name="data">图书分类节点名称</param>
        public void SetPresenterData<T>(T data){
            // T has no constraint, so this cast is what filters the data; anything that is not a
            // ClassifyInfo sets the field to null and leaves the node's shown name unchanged.
            classifyInfo = data as ClassifyInfo;
            if (classifyInfo!= null){
                iCategoryNodeItem.SetNodeName(classifyInfo.name);
            }
        }
    }
}
