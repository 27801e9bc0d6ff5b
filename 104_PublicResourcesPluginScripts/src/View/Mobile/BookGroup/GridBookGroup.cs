/*
 * Grid-style group: its presenter is built with Grid book items and the number 6; otherwise it
 * behaves as BaseBookGroup.
 */
using PublicResourcesPlugin.Scripts.Common;
using PublicResourcesPlugin.Scripts.Enum;
using PublicResourcesPlugin.Scripts.Presenter.Mobile;

namespace PublicResourcesPlugin.Scripts.View.Mobile.BookGroup{

 public class GridBookGroup:BaseBookGroup{
     protected override void InitPresenter(){
         bookGroupPresenter = new BookGroupPresenter(this, gameObject,BookItemType.Grid, 6);
     }
 }
}
