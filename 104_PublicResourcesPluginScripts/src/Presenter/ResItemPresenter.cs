/*
 * Presents one front-category resource item and handles opening and collecting it.
 * SetPresenterData accepts any value but only acts on a BookItemInfo: it shows the name, the size
 * when present and the cover, and it queries the collected state. OnResOpen guards against
 * overlapping opens with its own isOpenning flag and the panel's isOpenBook flag. It collects an
 * uncollected book before invoking the panel's OnResOpenAction. OpenBookDetail subscribes
 * AfterCollectBook so the detail dialog can report collection changes back.
 */
using UnityEngine;
using System.Collections.Generic;
using PublicResourcesPlugin.Scripts.Model;
using PublicResourcesPlugin.Scripts.Common;
using PublicResourcesPlugin.Scripts.View;
using NDPluginsKit.UISystem;
using PublicResourcesPlugin.Scripts.Interface;

namespace PublicResourcesPlugin.Scripts.Presenter
{
    /// <summary>
    /// 前台分类资源项目控制器
    /// </summary>
    public class ResItemPresenter
    {
        private IFrontCategoryResItem iFrontCategoryResItem;
        private GameObject resItemGo;
        private BookItemInfo bmi;
        /// <summary>
        /// Set while an open is in progress and cleared once OnResOpenAction has been invoked.
        /// </summary>
        private bool isOpenning;

        public ResItemPresenter(IFrontCategoryResItem iFrontCategoryResItem, GameObject resItemGo)
        {
            this.iFrontCategoryResItem = iFrontCategoryResItem;
            this.resItemGo = resItemGo;
        }
        /// <summary>
        /// 设置控制器数据
        /// </summary>
        public void SetPresenterData<T>(T data)
        {
            // The as cast yields null for anything that is not a BookItemInfo; then nothing is
            // shown, and OnResOpen and OnResCollect return early.
            bmi = data as BookItemInfo;
            if (bmi != null)
            {
                iFrontCategoryResItem.SetItemName(bmi.name);
                if (!string.IsNullOrEmpty(bmi.bookSize))
                {
                    iFrontCategoryResItem.SetBookSize(bmi.bookSize);
                }
                SingleTon<ImageLoader>.Instance.LoadImageByGuid(bmi.bookId, (bytes) =>
                {
                    iFrontCategoryResItem.SetConverSprite(bytes);
                });
                // The result is also written into bmi, so a later OnResOpen can tell whether
                // collecting is still needed.
                SingleTon<BookRequestApi>.Instance.IsCollected(bmi.bookId, (isCollect) =>
                {
                    bmi.isCollect = isCollect;
                    iFrontCategoryResItem.HasCollected(isCollect);
                });
            }
        }

        public void OnResOpen()
        {
            DlgPublicResourcesPanel dlg = FrameworkUIManager.GetInstance().GetPDType<DlgPublicResourcesPanel>();
            // If any check fails, both flags are reset to false before returning.
            if (bmi == null || dlg == null || isOpenning || dlg.isOpenBook || string.IsNullOrEmpty(bmi.bookId))
            {
                isOpenning = false;
                if (dlg != null)
                    dlg.isOpenBook = false;
                return;
            }
            isOpenning = true;
            dlg.isOpenBook = true;
            // An already collected book opens at once and releases isOpenning right away.
            if (bmi.isCollect == true)
            {
                if (dlg.OnResOpenAction != null)
                    dlg.OnResOpenAction(bmi);
                isOpenning = false;
            }
            else
            {
                // An uncollected book is collected first, and the open happens only inside the
                // callback; isOpenning stays true until that request answers.
                CollectBook((isCollect) =>
                {
                    AfterCollectBook(isCollect);
                    if (dlg.OnResOpenAction != null)
                        dlg.OnResOpenAction(bmi);
                    isOpenning = false;
                });
            }
        }

        /// <summary>
        /// 资源收藏
        /// </summary>
        public void OnResCollect()
        {
            if (bmi == null || string.IsNullOrEmpty(bmi.bookId))
            {
                return;
            }

            CollectBook(AfterCollectBook);
        }

        private void CollectBook(System.Action<bool> OnFinish)
        {
            if (bmi == null || string.IsNullOrEmpty(bmi.bookId))
            {
                return;
            }
            List<string> idList = new List<string>();
            idList.Add(bmi.bookId);
            // The whole bmi is sent, and OnFinish receives the resulting collected state.
            SingleTon<BookRequestApi>.Instance.CollectBook(bmi, OnFinish);
        }

        /// <summary>
        /// Updates the view and the model together so that OnResOpen sees the same state that is
        /// displayed.
        /// </summary>
        private void AfterCollectBook(bool isCollect)
        {
            iFrontCategoryResItem.HasCollected(isCollect);
            bmi.isCollect = isCollect;
        }

        public void OpenBookDetail()
        {
            View.Mobile.DlgBookDetail dlg = FrameworkUIManager.GetInstance().OpenWnd<View.Mobile.DlgBookDetail>() as View.Mobile.DlgBookDetail;
            if (dlg)
            {
                dlg.InitBookItemInfo(bmi);
                // Lets a collect change made in the detail dialog update this item's view and bmi.
                dlg.ResetCollectStateAction += AfterCollectBook;
            }
        }
    }
}
