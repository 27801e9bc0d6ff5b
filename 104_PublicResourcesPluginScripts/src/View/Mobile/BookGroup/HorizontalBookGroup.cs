/*
 * Horizontal group: its presenter is built with Simple book items and the number 3; all other
 * behaviour comes from BaseBookGroup.
 */
using PublicResourcesPlugin.Scripts.Common;
using PublicResourcesPlugin.Scripts.Enum;
using PublicResourcesPlugin.Scripts.Presenter.Mobile;

namespace PublicResourcesPlugin.Scripts.View.Mobile.BookGroup{

 public class HorizontalBookGroup:BaseBookGroup{
     protected override void InitPresenter(){
         bookGroupPresenter = new BookGroupPresenter(this, gameObject,BookItemType.Simple, 3);
     }
 }
}
