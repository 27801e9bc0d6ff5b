/*
 * Drives the category-browsing page: it grows a tree of category levels, loads the books of the
 * selected category and pages through them eight at a time. With no category chosen, the first
 * GetFronyCategorySortData answer spawns the top level and selects its first entry. Each node
 * click arrives in OnCategoryNodeChange, which removes deeper levels, requests the chosen
 * category's children as a new level and reloads books. AfterGetItemList treats each returned list
 * as the whole result and cuts out the current page, so every page flip repeats the request.
 */
using System;
using System.Collections.Generic;
using PublicResourcesPlugin.Scripts.Common;
using PublicResourcesPlugin.Scripts.Common.Mobile;
using PublicResourcesPlugin.Scripts.Enum;
using PublicResourcesPlugin.Scripts.Interface;
using PublicResourcesPlugin.Scripts.Model;
using PublicResourcesPlugin.Scripts.View;
using Newtonsoft.Json;
using NDPluginsKit.UISystem;
using PublicResourcesPlugin.Scripts.View.Mobile;
using UnityEngine;
using UnityEngine.UI;

namespace PublicResourcesPlugin.Scripts.Presenter{

 public class FrontCategoryPresenter{
     private const int PER_PAGE_COUNT = 8;
     private const int MAX_COUNT = 100;

     /// <summary>
     /// 第几页
     /// </summary>
     private int curPage = 1;
     /// <summary>
     /// 共有几页
     /// </summary>
     private int totalPage = 1;
     private const int First_PAGE = 1;

     private IFrontCategoryShow iFrontCategoryShow;

     /// <summary>
     /// FrontCategory对应的GameObject
     /// </summary>
     private GameObject frontCategoryGo;
     /// <summary>
     /// 记录上一次请求的数据
     /// </summary>
     private IDisposable lastRequest;

     /// <summary>
     /// 选择的某个图书分类的models
     /// </summary>
     private ClassifyInfo curClassifyInfo;

     /// <summary>
     /// 搜索的word
     /// </summary>
     private string searchWord;
     
     public FrontCategoryPresenter(IFrontCategoryShow iFrontCategoryShow, GameObject frontCategoryGo){
         this.iFrontCategoryShow = iFrontCategoryShow;
         this.frontCategoryGo = frontCategoryGo;
     }

     /// <summary>
     /// 上一页按钮点击时执行的逻辑
     /// </summary>
     public void OnPageUpRequest(){
         // The page moves before the check. On page 1 it drops to 0, the buttons are updated, then
         // it is reset to 1 and no request is sent.
         curPage--;
         SetPageBtnState();
         if (curPage <= 0){
             curPage = First_PAGE;
             return;
         }
         GetBookListByPage();
     }

     /// <summary>
     /// 目录节点发生修改时的回调
     /// </summary>
     /// <param name="data"></param>
     public void OnCategoryNodeChange(object data){
         // A non-ClassifyInfo argument leaves no current category. Clearing searchWord makes the
         // reload fetch the category's books instead of search hits.
         curClassifyInfo = data as ClassifyInfo;
         searchWord = null;

         // Levels below the clicked one are marked for removal first; the level requested next
         // then holds the chosen category's children.
         ClearCategoryRootById();
         curPage = First_PAGE;
         totalPage = First_PAGE;
         GetFronyCategorySortData();
         GetBookListByPage();
     }

     /// <summary>
     /// Finds the first level whose presenter holds the current category and destroys every level
     /// after it. Example: with levels [A, B, C] and the selection in A, the index is 1, so B and C
     /// go; a selection in C gives index 3, equal to childCount, so nothing is destroyed. Destroy
     /// waits until the end of the frame, so childCount stays fixed while the loop runs.
     /// </summary>
     private void ClearCategoryRootById(){
         if (curClassifyInfo == null){
             return;
         }
         Transform tfCategoryPanel = iFrontCategoryShow.GetTfCategroyNodePanel();
         if (tfCategoryPanel){
             int tmpCurIndex = -1;
             for (int i = 0; i < tfCategoryPanel.childCount; i++){
                 var tmpChild = tfCategoryPanel.GetChild(i);
                 var tmpCategoryRootNode = tmpChild.GetComponent<CategoryNodeRoot>();
                 if (tmpCategoryRootNode){
                     if (tmpCategoryRootNode.CategoryRootNodePresenter != null && tmpCategoryRootNode.CategoryRootNodePresenter.IsContainThisCategoryItem(curClassifyInfo)){
                         tmpCurIndex = (i + 1);
                         break;
                     }
                 }
             }
             if (tmpCurIndex >= 0 && tmpCurIndex < tfCategoryPanel.childCount){
                 for (int i = tmpCurIndex; i < tfCategoryPanel.childCount; i++) {
                     UnityEngine.Object.Destroy(tfCategoryPanel.GetChild(i).gameObject);
                 }
             }
         }

     }

     /// <summary>
     /// 设置页码按钮的状态
     /// </summary>
     private void SetPageBtnState(){
         iFrontCategoryShow.SetPageDownEnable(curPage < totalPage);
         iFrontCategoryShow.SetPageUpEnable(curPage > First_PAGE);
     }

     /// <summary>
     /// 下一页按钮点击时执行的逻辑
     /// </summary>
     public void OnPageDownRequest(){
         // Past the last page the counter is set back to totalPage and nothing is requested.
         curPage++;
         SetPageBtnState();
         if (curPage > totalPage){
             curPage = totalPage;
             return;
         }
         GetBookListByPage();
     }

     /// <summary>
     /// 获得前台图书分类排序的数据
     /// </summary>
     public void GetFronyCategorySortData(){
         // With no category chosen, the list is requested by dimension id rather than by category
         // id.
         if (curClassifyInfo == null){
             BookRequestApi.Instance.GetClassifyListByDimensionId(string.Empty, AfterGetClassifyList);
         }
         else{
             BookRequestApi.Instance.GetClassifyListById(curClassifyInfo.ID, AfterGetClassifyList);
         }
     }

     /// <summary>
     /// Each non-empty answer becomes a new tree level wired back to OnCategoryNodeChange, so
     /// clicking one of its nodes extends the tree again. A null or empty answer adds no level.
     /// </summary>
     private void AfterGetClassifyList(List<ClassifyInfo> classifyList){
         if (classifyList != null && classifyList.Count > 0){
             var tmpCategoryGo = iFrontCategoryShow.SpawnCategoryNodeRoot();
             if (tmpCategoryGo){
                 var tmpCategoryNodeRoot = tmpCategoryGo.AddComponent<CategoryNodeRoot>();
                 if (tmpCategoryNodeRoot && tmpCategoryNodeRoot.CategoryRootNodePresenter != null){
                     
                     tmpCategoryNodeRoot.CategoryRootNodePresenter.SetPresenterData(classifyList, OnCategoryNodeChange);
                     Transform tmpCategoryNodePanel = iFrontCategoryShow.GetTfCategroyNodePanel();
                     // The title shows only when the new level is the panel's single child, that
                     // is, the top level.
                     bool isVisible = tmpCategoryNodePanel != null && tmpCategoryNodePanel.childCount == 1;
                     tmpCategoryNodeRoot.SetTitleVisible(isVisible);
                 }
             }
             // First load only: the first entry becomes the selection and its books are fetched
             // from page 1.
             if (curClassifyInfo == null){
                 curClassifyInfo = classifyList[0];
                 curPage = First_PAGE;
                 GetBookListByPage();
             }
         }
     }

     /// <summary>
     /// 设置UI的加载状态
     /// </summary>
     private void SetUIInitState(){
         var str = string.Format("{0}/{1}", curPage, totalPage);
         iFrontCategoryShow.SetPageInfo(str);
         SetPageBtnState();
     }

     /// <summary>
     /// 根据页数获取书籍列表
     /// </summary>
     public void GetBookListByPage(){
         // Precondition: curClassifyInfo must be set, because its ID is read without a null check;
         // SearchBook has the same requirement.
         iFrontCategoryShow.ClearContent();
         iFrontCategoryShow.BeforeLoading();
         if (string.IsNullOrEmpty(searchWord)){
             BookRequestApi.Instance.GetItemListById(curClassifyInfo.ID, AfterGetItemList, 0, SortType.None);
         }
         else{
             BookRequestApi.Instance.Search(curClassifyInfo.ID, searchWord, AfterGetItemList, SortType.None);
         }
     }

     /// <summary>
     /// Restarts paging at 1/1 and searches within the current category. Later page flips reuse
     /// searchWord through GetBookListByPage.
     /// </summary>
     public void SearchBook(string searchWord){
         this.searchWord = searchWord;
         curPage = First_PAGE;
         totalPage = First_PAGE;
         iFrontCategoryShow.ClearContent();
         iFrontCategoryShow.BeforeLoading();
         BookRequestApi.Instance.Search(curClassifyInfo.ID, searchWord, AfterGetItemList, SortType.None);
     }

     public void OpenMyWorkPanel(){
         // Opens the public resources dialog and runs its OpenMyWorkHallAction when one is set.
         var tmpClassificationPanel =
             FrameworkUIManager.GetInstance().OpenWnd<DlgPublicResourcesPanel>(false) as DlgPublicResourcesPanel;
         if (tmpClassificationPanel&&tmpClassificationPanel.OpenMyWorkHallAction != null){
             tmpClassificationPanel.OpenMyWorkHallAction();
         }
     }

     private void AfterGetItemList(List<BookItemInfo> bmiList){
         iFrontCategoryShow.AfterLoading();
         // Two lists asked in a row (the first category chosen, then its toggle switched on) both answer here: the
         // page shows the last answer only, not both appended.
         iFrontCategoryShow.ClearContent();
         int tmpCount = 0;
         int tmpMaxCount = bmiList.Count;
         // Integer division rounds toward zero. For example, 17 books give 16/8+1 = 3 pages, 8
         // books give 1, and 0 books give -1/8+1 = 1, so an empty list still shows 1/1.
         totalPage = (tmpMaxCount - 1) / 8 + 1;
         if (bmiList.Count > 0){
             // Page 3 of 17 books starts at index 16 and shows one book. tmpCount counts only
             // items that actually spawned, which caps the page at 8.
             for (int i = (curPage - 1) * PER_PAGE_COUNT; i < bmiList.Count && tmpCount < PER_PAGE_COUNT; i++){
                 var tmpBookGo = iFrontCategoryShow.SpawnResItem();
                 if (tmpBookGo){
                     tmpCount++;
                     var tmpResItem = tmpBookGo.AddComponent<ResItem>();
                     if (tmpResItem){
                         tmpResItem.SetPresenterData<BookItemInfo>(bmiList[i]);
                     }
                 }
             }
         }
         iFrontCategoryShow.SetEmptyTip(bmiList.Count <= 0);
         SetUIInitState();
     }
 }
}
