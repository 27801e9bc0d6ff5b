/*
 * Minimal book tile that shows only a cover image; its author and description setters are empty.
 * It creates a BookItemPresenter in Awake or when data first arrives, and clicks on its Button go
 * to that presenter.
 */
using PublicResourcesPlugin.Scripts.Common;
using PublicResourcesPlugin.Scripts.Interface.Mobile;
using PublicResourcesPlugin.Scripts.Presenter.Mobile;
using PublicResourcesPlugin.Scripts.View.Base;
using NDPluginsKit.UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace PublicResourcesPlugin.Scripts.View.Mobile.BookItem{

 public class SimpleBookItem:BaseView,IBookItem{
     //View--DirtyTree 

     //Image-- BookImage 书籍封面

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

     protected override void InitView(FrameworkUIBind uiBind){
         // Both the cover Image and the Button sit on the tile's own GameObject, so no child
         // lookup through uiBind is needed.
         imgCover = gameObject.GetComponent<Image>();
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
     /// Works before Awake too, because a missing presenter is created first.
     /// </summary>
     public void SetPresenterData(BookItemInfo bmi){
         if (bookItemPresenter == null){
             InitPresenter();
         }
         bookItemPresenter.SetData(bmi);
     }
     public void SetBookName(string name){
         if (txtName){
             txtName.text = name;
         }
     }

     public void SetBookCover(Texture2D texture2D){
         // A null texture or a missing Image keeps the old cover; each call builds a new Sprite
         // spanning the whole texture, with a centred pivot.
         if (imgCover && texture2D != null){
             var tmpSprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
             imgCover.sprite = tmpSprite;
             imgCover.sprite = tmpSprite;
         }
     }

     public void OnClickBook(){
         bookItemPresenter.OnClickBook();
     }
     public void SetBookAuthor(string author){
     }

     public void SetBookDescription(string des){
     }
 }

}
