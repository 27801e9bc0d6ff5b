/*
 * Binds one book to a book cell through IFrontCategoryResItem. SetPresenterData takes a
 * BookItemInfo, pushes its name and requests its cover image. OpenBook forwards the bound book to
 * DlgPersonResuorcesPanel's open action. The MyBookItem cell creates this presenter in Awake and
 * calls it each time the scroll view rebinds the cell.
 */
using NDPluginsKit.UISystem;
using PersonResourcesPlugin.Scripts.Common;
using PersonResourcesPlugin.Scripts.Interface;
using PersonResourcesPlugin.Scripts.View;
using UnityEngine;

namespace PersonResourcesPlugin.Scripts.Presenter
{
    /// <summary>
    /// 数字资源项展示presenter
    /// </summary>
    public class MyWorkItemPresenter
    {
        /// <summary>
        /// 普通分类项接口
        /// </summary>
        IFrontCategoryResItem iFrontCategoryResItem;
        GameObject resItemGo;
        /// <summary>
        /// 书籍对象
        /// </summary>
        BookItemInfo bmi;
        /// <summary>
        /// 当前书籍对象
        /// </summary>
        public BookItemInfo Bmi { get { return bmi; } }

        public MyWorkItemPresenter(IFrontCategoryResItem iFrontCategoryResItem, GameObject resItemGo)
        {
            this.iFrontCategoryResItem = iFrontCategoryResItem;
            this.resItemGo = resItemGo;
        }

        /// <summary>
        /// 设置Presenter的数据源
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        public void SetPresenterData<T>(T data)
        {
            // Data of any other type makes bmi null, and then nothing on the cell is updated.
            bmi = data as BookItemInfo;
            if (bmi != null)
            {
                iFrontCategoryResItem.SetItemName(bmi.name);
                // Cells are reused while images load asynchronously; capturing the requested book
                // lets the callback drop a cover that arrives after the cell was rebound to
                // another book.
                var requestedBook = bmi;
                SingleTon<ImageLoader>.Instance.LoadImageByGuid(bmi.bookId, delegate (Texture2D texture2D)
                {
                    if (bmi != requestedBook) return;
                    iFrontCategoryResItem.SetConverSprite(texture2D);
                });
            }

        }

        private bool isOpening = false;

        /// <summary>
        /// 打开书籍
        /// </summary>
        public void OpenBook()
        {
            // isOpening guards against re-entry while this presenter is opening a book.
            if (bmi == null || isOpening) return;

            isOpening = true;

            var dlg = FrameworkUIManager.GetInstance().GetPDType<DlgPersonResuorcesPanel>();
            // dlg.isOpenBook is set before the action runs and is never cleared by this class, so
            // later calls skip the action for as long as the flag stays true.
            if (dlg && dlg.OnResOpenAction != null && !dlg.isOpenBook)
            {
                dlg.isOpenBook = true;

                dlg.OnResOpenAction(bmi);
            }

            isOpening = false;

        }
    }
}
