/*
 * Builds one level of the category tree from a list of ClassifyInfo entries. For each entry it
 * asks the root-node view to spawn an item GameObject, then attaches a CategoryNodeItem that
 * carries the entry and the change callback. Spawning happens at once only if the root GameObject
 * is active in the hierarchy; otherwise a later SpawnCategoryNode call is needed. Callers also ask
 * it whether an entry belongs to this level, which is how the level a selection came from is
 * found.
 */
using System.Collections.Generic;
using PublicResourcesPlugin.Scripts.Common.Mobile;
using PublicResourcesPlugin.Scripts.Interface;
using PublicResourcesPlugin.Scripts.View;
using UnityEngine;
using UnityEngine.UI;

namespace PublicResourcesPlugin.Scripts.Presenter{

    public class CategoryRootNodePresenter{
        /// <summary>
        /// 图书分类节点链表
        /// </summary>
        private List<ClassifyInfo> classifyInfosist;
        /// <summary>
        /// 图书分类根目录接口
        /// </summary>
        private ICategroyRootNode iCategoryRootNode;
        /// <summary>
        /// 图书分类根目录对应的GameObject
        /// </summary>
        private GameObject categoryRootNodeGo;
        //修改事件的委托
        private CategoryNodeItem.OnNodeValueChange onNodeChangeDelegate;
     
        /// <summary>
        /// 目录根节点presenter的构造函数
        /// </summary>
        /// <param name="iCategoryRootNode">目录根节点接口</param>
        /// <param name="categoryRootNodeGo">目录根节点GameObject</param>
        public CategoryRootNodePresenter(ICategroyRootNode iCategoryRootNode, GameObject categoryRootNodeGo){
            this.iCategoryRootNode = iCategoryRootNode;
            this.categoryRootNodeGo = categoryRootNodeGo;
        }

        /// <summary>
        /// 设置图书分类根节点数据
        /// </summary>
        /// <param name="classifyInfosist">图书分类信息链表</param>
        /// <param name="onNodeChangeDelegate">节点修改时的委托</param>
        public void SetPresenterData(List<ClassifyInfo> classifyInfosist,CategoryNodeItem.OnNodeValueChange onNodeChangeDelegate = null){
            this.classifyInfosist = classifyInfosist;
            this.onNodeChangeDelegate = onNodeChangeDelegate;
            // An inactive root keeps the data without spawning anything. Unity's bool check also
            // treats a missing or destroyed GameObject as false here.
            if (categoryRootNodeGo && categoryRootNodeGo.activeInHierarchy){
                SpawnCategoryNode();
            }
        }
        /// <summary>
        /// 生成图书分类节点
        /// </summary>
        public void SpawnCategoryNode(){
            // A null or empty list spawns nothing. An entry whose GameObject fails to spawn is
            // skipped, so there can be fewer items than entries.
            if (classifyInfosist != null && classifyInfosist.Count > 0){
                for (int i = 0; i < classifyInfosist.Count; i++){
                    var tmpGo = iCategoryRootNode.SpawnCategoryNodeItem();
                    if (tmpGo){
                        tmpGo.AddComponent<CategoryNodeItem>().SetFrontCategoryItem(classifyInfosist[i],onNodeChangeDelegate);
                    }
                }
            }
        }
        /// <summary>
        /// 是否包括此目录item
        /// </summary>
        /// <param name="classifyInfo"></param>
        public bool IsContainThisCategoryItem(ClassifyInfo classifyInfo){
            // Returns false for a null argument or an empty or null list; otherwise List.Contains
            // decides, using ClassifyInfo's equality.
            return classifyInfo!=null&&classifyInfosist !=null && classifyInfosist.Count > 0 && classifyInfosist.Contains(classifyInfo);
        }
    }

}
