/*
 * Grid cell for one book that shows only a cover and a name; its author and description setters do
 * nothing. Like the other book items, it creates its BookItemPresenter in Awake or when data first
 * arrives, and forwards clicks on its own Button to that presenter.
 */
using PublicResourcesPlugin.Scripts.Common;
using PublicResourcesPlugin.Scripts.Interface.Mobile;
using PublicResourcesPlugin.Scripts.Presenter.Mobile;
using PublicResourcesPlugin.Scripts.View.Base;
using NDPluginsKit.UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace PublicResourcesPlugin.Scripts.View.Mobile.BookItem{

 internal class GridBookItem:BaseView,IBookItem{
     //View--DirtyTree 

     //Text-- Text 书名
     //Image-- GridBookPic

     /// <summary>
     /// 图书Presenter
     /// </summary>
     private BookItemPresenter bookItemPresenter;
     /// <summary>
     /// 图书封面
     /// </summary>
     private Image imgCover;
     /// <summary>
     /// 图书名文本框
     /// </summary>
     private Text txtName;
     /// <summary>
     /// 点击图书的按钮
     /// </summary>
     private Button mBtnBook;

     /// <summary>
     /// The cover and name come from the children GridBookPic and Text; the Button sits on the
     /// cell's root.
     /// </summary>
     protected override void InitView(FrameworkUIBind uiBind){
         imgCover = uiBind.GetComponent<Image>("GridBookPic");
         txtName = uiBind.GetComponent<Text>("Text");
         mBtnBook = gameObject.GetComponent<Button>();
     }

     protected override void InitListener(){
         if (mBtnBook){
             mBtnBook.onClick.AddListener(OnClickBook);
         }
     }
     protected override void InitPresenter(){
         if (bookItemPresenter == null){
             bookItemPresenter = new BookItemPresenter(this, gameObject);
         }
     }

     /// <summary>
     /// The null check lets data be set even if Awake has not yet created the presenter.
     /// </summary>
     public void SetPresenterData(BookItemInfo bmi){
         if (bookItemPresenter == null){
             InitPresenter();
         }
         bookItemPresenter.SetData(bmi);
     }
     public void OnClickBook(){
         bookItemPresenter.OnClickBook();
     }

     public void SetBookName(string name){
         if (txtName){
             txtName.text = name;
         }
     }

     public void SetBookCover(Texture2D texture2D){
         // A missing Image or a null texture keeps the current cover; otherwise a new full-texture
         // Sprite with a centred pivot replaces it.
         if (imgCover && texture2D != null){
             var tmpSprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
              imgCover.sprite = tmpSprite;
             imgCover.sprite = tmpSprite;
         }     }

     public void SetBookAuthor(string author){
     }

     public void SetBookDescription(string des){
     }
  }
}
