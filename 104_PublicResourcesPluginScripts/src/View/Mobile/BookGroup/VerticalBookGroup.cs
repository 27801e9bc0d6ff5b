/*
 * Vertical group: its presenter uses Detail book items and the number 3; everything else comes
 * from BaseBookGroup.
 */
using PublicResourcesPlugin.Scripts.Common;
using PublicResourcesPlugin.Scripts.Enum;
using PublicResourcesPlugin.Scripts.Presenter.Mobile;

namespace PublicResourcesPlugin.Scripts.View.Mobile.BookGroup{

 public class VerticalBookGroup:BaseBookGroup{
     protected override void InitPresenter(){
         bookGroupPresenter = new BookGroupPresenter(this, gameObject,BookItemType.Detail,3);
     }
 }
}
