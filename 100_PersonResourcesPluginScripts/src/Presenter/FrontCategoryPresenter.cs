/*
 * Drives the collected-books list screen. It asks BookRequestApi for the user's collected books,
 * filtered by the current search word. It rebuilds the list and hands it to the IFrontCategoryShow
 * view, and it handles manage-mode actions. Loading runs BeforeLoading, then GetCollectedBook,
 * then AfterGetBookList, then ShowMyBook, then the view's NotifyDataChanged. Book cells fill the
 * shared BookItemMgr registry as they render. This class clears that registry before each reload,
 * and reads it to toggle check boxes, collect selected ids and drop uncollected books. After a
 * cancel-collect request it leaves manage mode and reloads with the same search word.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PersonResourcesPlugin.Scripts.Interface;
using PersonResourcesPlugin.Scripts.Common;
using Newtonsoft.Json;
using PersonResourcesPlugin.Scripts.ResPresenter;
using NDPluginsKit.UISystem;
using PersonResourcesPlugin.Scripts.Model;
using PersonResourcesPlugin.Scripts.View;

namespace PersonResourcesPlugin.Scripts.Presenter
{
    /// <summary>
    /// Generic over the item type the view works with; the data path delivers items only when T is
    /// BookItemInfo.
    /// </summary>
    public class FrontCategoryPresenter<T>
    {
        /// <summary>
        /// 前景分类总视图界面
        /// </summary>
        IFrontCategoryShow<T> iFrontCategoryShow;
        GameObject frontCategoryGo;
        /// <summary>
        /// 记录请求句柄，通过这个可以终止请求
        /// </summary>
        private IDisposable lastRequest;
        /// <summary>
        /// 当前页
        /// </summary>
        private int curPage = 1;

        /// <summary>
        /// 总页数
        /// </summary>
        private int totalPage = 1;

        /// <summary>
        /// 搜索关键词
        /// </summary>
        string searchWord = string.Empty;

        /// <summary>
        /// 服务器返回的guid列表
        /// </summary>
        List<string> severGuidList = new List<string>();

        /// <summary>
        /// 存储已存在的type
        /// </summary>
        List<string> putGuidList = new List<string>();
        /// <summary>
        /// 记录当前toggle是否在管理状态
        /// </summary>
        private bool toggleActive = false;
        /// <summary>
        /// 构造方法，传入前景普通分类界面接口，以及当前界面go
        /// </summary>
        /// <param name="iFrontCategoryShow"></param>
        /// <param name="frontCategoryGo"></param>
        public FrontCategoryPresenter(IFrontCategoryShow<T> iFrontCategoryShow, GameObject frontCategoryGo)
        {
            this.iFrontCategoryShow = iFrontCategoryShow;
            this.frontCategoryGo = frontCategoryGo;
        }


        /// <summary>
        /// 显示获取到的我的图书
        /// </summary>
        public void ShowMyBookInCurPage()
        {
            iFrontCategoryShow.BeforeLoading();
            // Uses the stored searchWord, so a reload after SearchBook or after cancelling a
            // collection keeps the last filter; the result arrives later through AfterGetBookList.
            SingleTon<BookRequestApi>.Instance.GetCollectedBook("", searchWord, AfterGetBookList);
        }

        /// <summary>
        /// 接受我的图书请求回调
        /// </summary>
        /// <param name="bmiList"></param>
        private void AfterGetBookList(List<BookItemInfo> bmiList)
        {
            // Loading ends before the null check, so a failed request (null list) still stops the
            // loading indicator but leaves the current list on screen.
            iFrontCategoryShow.AfterLoading();
            if (bmiList == null)
            {
                return;
            }

            ShowMyBook(bmiList);
        }

        /// <summary>
        /// 显示更新列表内容
        /// </summary>
        private void ShowMyBook(List<BookItemInfo> bookItemInfoList)
        {
            if (bookItemInfoList.Count < 0) return;
            // The registry is emptied before the new data goes to the view; cells add themselves
            // back as they render, so ids from the previous list are not kept.
            BookItemMgr.GetInstance().DelAllBookItem();
            List<BookItemInfo> lstBookItem = new List<BookItemInfo>();
            for (int i = 0; i < bookItemInfoList.Count; i++)
            {
                BookItemInfo bookItemInfo = bookItemInfoList[i];
                // Null entries are dropped so the view gets only real books; an empty list still
                // reaches the view and clears it.
                if (bookItemInfo != null)
                {
                    lstBookItem.Add(bookItemInfo);
                }
            }
            // The as cast yields null when T is not BookItemInfo, so in that case the view
            // receives null.
            NotifyDataChanged(lstBookItem as List<T>);
        }

        private void NotifyDataChanged(List<T> lstGo)
        {
            iFrontCategoryShow.NotifyDataChanged(lstGo);
        }

        /// <summary>
        /// 搜索书籍
        /// </summary>
        public void SearchBook(string searchWord)
        {
            // Clearing before the request means selection and toggle calls made before the reply
            // see no cells.
            BookItemMgr.GetInstance().DelAllBookItem();
            this.searchWord = searchWord;
            ShowMyBookInCurPage();
        }

        /// <summary>
        /// 跳转到工作大厅界面
        /// </summary>
        public void OpenWorkHallPanel()
        {
            var dlg = FrameworkUIManager.GetInstance().OpenWnd<DlgPersonResuorcesPanel>(false) as DlgPersonResuorcesPanel;
            if (dlg && dlg.OpenWorkHallAction != null)
            {
                dlg.OpenWorkHallAction();
            }
        }
        #region 底部管理操作

        /// <summary>
        /// 删除拷贝地图或取消收藏
        /// </summary>
        public void DelCopyMap(List<string> guidList)
        {
            if (guidList == null || guidList.Count <= 0) return;
            // The same guidList is captured for the callback, so the ids removed locally match the
            // ones sent.
            SingleTon<BookRequestApi>.Instance.CancelCollectBook(guidList, (isSuccess) => AfterCancelCollectBook(isSuccess, guidList));
        }

        private void AfterCancelCollectBook(bool isSuccess, List<string> guidList)
        {
            iFrontCategoryShow.AfterLoading();
            if (isSuccess)
            {
                foreach(var guid in guidList)
                {
                    // Removed only on success; the reload below clears the whole registry again
                    // when it returns a list, so this step matters mainly when that reload fails.
                    BookItemMgr.GetInstance().GetBookItemDict().Remove(guid);
                }
            }
            // Manage mode is left whether or not the request succeeded, and the list is then
            // fetched again.
            iFrontCategoryShow.ChangeManageStatus(false);
            ShowMyBookInCurPage();
        }

        /// <summary>
        /// toggle切换
        /// </summary>
        public void ChangeToggleState(bool isActive)
        {
            // Pushes the flag to every registered cell; false hides each cell's check box and also
            // unchecks it (see MyBookItem.ChangeToggleState).
            toggleActive = isActive;
            var dict = BookItemMgr.GetInstance().GetBookItemDict();
            if (dict != null)
            {
                foreach (var pair in dict)
                {
                    pair.Value.ChangeToggleState(isActive);
                }
            }
        }

        //判断是否有选中的
        public List<string> JudgHaveSelect()
        {
            // Returns the registry keys (book ids) of cells whose check box is on; the result is
            // an empty list, never null, when nothing is selected or no cell is registered.
            List<string> changeList = new List<string>();
            var dict = BookItemMgr.GetInstance().GetBookItemDict();
            if (dict != null && dict.Count > 0)
            {
                foreach (var pair in dict)
                {
                    if (pair.Value.GetSelectState())
                    {
                        changeList.Add(pair.Key);
                    }
                }
            }
            return changeList;
        }
        #endregion
    }
}
