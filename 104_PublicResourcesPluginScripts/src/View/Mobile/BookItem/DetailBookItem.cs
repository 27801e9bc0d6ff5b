/*
 * Shows one book in full: cover, name, author and description, each bound by child name, and
 * responds to clicks on the item's own Button. It hands itself to a BookItemPresenter, which
 * receives the book through SetPresenterData and clicks through OnClickBook.
 */
using PublicResourcesPlugin.Scripts.Common;
using PublicResourcesPlugin.Scripts.Interface.Mobile;
using PublicResourcesPlugin.Scripts.Presenter.Mobile;
using PublicResourcesPlugin.Scripts.View.Base;
using NDPluginsKit.UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace PublicResourcesPlugin.Scripts.View.Mobile.BookItem{
  public class DetailBookItem:BaseView,IBookItem{

    //View--DirtyTree 

    //Text--PublisherName:作者展示
    //Text--LikeBookName:书名展示
    //Text--LikeBookTipsText 书籍描述
    //Image--LikeBookPic 书籍封面

    private BookItemPresenter bookItemPresenter;

    /// <summary>
    /// 图书封面图片
    /// </summary>
    private Image imgCover;

    /// <summary>
    /// 点击书籍的按钮
    /// </summary>
    private Button mBtnBook;

    /// <summary>
    /// 书作者文本框的赋值
    /// </summary>
    private Text txtAuthor;
    /// <summary>
    /// 书名文本框的赋值
    /// </summary>
    private Text txtName;
    /// <summary>
    /// 书描述文本框的赋值
    /// </summary>
    private Text txtDescription;

    protected override void InitView(FrameworkUIBind uiBind){
      imgCover = uiBind.GetComponent<Image>("LikeBookPic");
      // The Button is on the item's root GameObject rather than a named child, so the whole item
      // is clickable.
      mBtnBook = gameObject.GetComponent<Button>();
      txtAuthor = uiBind.GetComponent<Text>("PublisherName");
      txtName = uiBind.GetComponent<Text>("LikeBookName");
      txtDescription = uiBind.GetComponent<Text>("LikeBookTipsText");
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
    /// Creates the presenter on demand in case data arrives before Awake has run InitPresenter.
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
      if (imgCover && texture2D != null){
        // Each call builds a new Sprite over the whole texture with a centred pivot; a null
        // texture keeps the old cover.
        var tmpSprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
        imgCover.sprite = tmpSprite;
      }
    }

    public void SetBookAuthor(string author){
      if (txtAuthor){
        txtAuthor.text = author;
      }
    }

    public void SetBookDescription(string des){
      // A null or empty description leaves the existing text in place, unlike name and author,
      // which accept any string.
      if (txtDescription && !string.IsNullOrEmpty(des)){
        txtDescription.text = des;
      }
    }
  }

}
