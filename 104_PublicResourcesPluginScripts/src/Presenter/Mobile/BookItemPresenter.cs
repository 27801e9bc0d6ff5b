/*
 * Binds one BookItemInfo to an IBookItem view and opens its detail window on click. Name, author
 * and description are set at once. The cover is loaded by book id and set when the image loader
 * calls back. OnClickBook hands the stored info to DlgBookDetail.
 */
using UnityEngine;
using PublicResourcesPlugin.Scripts.Interface.Mobile;
using PublicResourcesPlugin.Scripts.Common.Mobile;
using PublicResourcesPlugin.Scripts.View.Mobile;
using NDPluginsKit.UISystem;
using PublicResourcesPlugin.Scripts.Common;

namespace PublicResourcesPlugin.Scripts.Presenter.Mobile
{
	public class BookItemPresenter
	{
        private IBookItem ibookItem;
        private GameObject mGoBookItem;
        BookItemInfo bmi;

        public BookItemPresenter(IBookItem ibookItem, GameObject mGoBookItem)
        {
            this.ibookItem = ibookItem;
            this.mGoBookItem = mGoBookItem;
        }

        /// <summary>
        /// bmi is dereferenced at once, so it must not be null; it is kept for OnClickBook.
        /// </summary>
        public void SetData(BookItemInfo bmi)
        {
            this.bmi = bmi;
            ibookItem.SetBookName(bmi.name);
            ibookItem.SetBookAuthor(bmi.author);
            ibookItem.SetBookDescription(bmi.description);
            // The cover is set only when the loader's callback runs, after the text fields are
            // already shown.
            SingleTon<ImageLoader>.Instance.LoadImageByGuid(bmi.bookId, (bytes) =>
            {
                ibookItem.SetBookCover(bytes);
            });
        }

        public void OnClickBook()
        {
            DlgBookDetail win = FrameworkUIManager.GetInstance().OpenWnd<DlgBookDetail>() as DlgBookDetail;
            if (win)
            {
                win.InitBookItemInfo(bmi);
            }
        }
    }
}
