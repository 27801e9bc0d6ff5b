/*
 * Shared view for a titled group of books with a content area and a More button. Subclasses choose
 * the presenter by overriding InitPresenter, which BaseView's Awake calls before the children
 * named Content, BookMoreBtn and BookText are bound. Its public methods let the presenter set the
 * group's name, spawn book items under Content, clear them and show or hide the More button.
 */
using PublicResourcesPlugin.Scripts.Common;
using PublicResourcesPlugin.Scripts.Enum;
using PublicResourcesPlugin.Scripts.Interface.Mobile;
using PublicResourcesPlugin.Scripts.Presenter.Mobile;
using PublicResourcesPlugin.Scripts.View.Base;
using NDPluginsKit.UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace PublicResourcesPlugin.Scripts.View.Mobile.BookGroup{

 public class BaseBookGroup:BaseView,IBookGroup{
     //View--DirtyTree 
     //Text - BookText 书组标题
     //Content - Content 书组的items挂载的节点
     //更多按钮 - BookMoreBtn

     private GameObject mGoBookContent;

     /// <summary>
     /// 图书组的标题
     /// </summary>
     private Text txtName;
     /// <summary>
     /// 书架书组对应的更多按钮
     /// </summary>
     private Button mBtnMore;
     /// <summary>
     /// 图书组的的Presenter
     /// </summary>
     public BookGroupPresenter bookGroupPresenter;

     protected override void InitView(FrameworkUIBind uiBind){
         mGoBookContent = uiBind.GetGameObject("Content");
         mBtnMore = uiBind.GetComponent<Button>("BookMoreBtn");
         txtName = uiBind.GetComponent<Text>("BookText");
     }

     protected override void InitListener(){
         if (mBtnMore){
             mBtnMore.onClick.AddListener(OnMoreClick);
         }
     }
     public BookGroupPresenter BookGroupPresenter
     {
         get
         {
             // Creating the presenter lazily covers reads that happen before Awake has run
             // InitPresenter. In the base class InitPresenter does nothing, so the presenter stays
             // null there.
             if (bookGroupPresenter == null){
                 InitPresenter();
             }
             return bookGroupPresenter;
         }
         internal set { }
     }

     public GameObject SpawnBookItem(BookItemType bookItemType){
         return SpawnItem.Instance.SpawnBookItem(bookItemType, mGoBookContent);
     }

     public void SetGroupName(string name){
         if (txtName){
             txtName.text = name;
         }
     }

     public void ClearContent(){
         if (mGoBookContent){
             // Destroy waits until the end of the frame, so childCount does not shrink during the
             // loop and every child is visited.
             for (int i = 0; i < mGoBookContent.transform.childCount; i++){ 
                 Destroy(mGoBookContent.transform.GetChild(i).gameObject);
             }
         }
     }

     public void SetMoreBtnActive(bool isActive){
        if (mBtnMore){
            mBtnMore.gameObject.SetActive(isActive);
        }
     }

     private void OnMoreClick(){
         bookGroupPresenter.OnClickMore();
     }

  }

}
