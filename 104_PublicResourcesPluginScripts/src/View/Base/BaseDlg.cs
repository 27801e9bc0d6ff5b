/*
 * Base for framework dialogs: Awake runs the init hooks in a fixed order (presenter first, then
 * view binding on this transform, listeners, data and actions), and subclasses override these
 * hooks.
 */
using NDPluginsKit.UISystem;

namespace PublicResourcesPlugin.Scripts.View.Base{

 public class BaseDlg:FrameworkBaseDlg{
     protected virtual void Awake(){
         InitPresenter();
         InitView(new FrameworkUIBind(transform));
         InitListener();
         InitData();
         InitAction();
     }

     protected virtual void InitPresenter(){
     }

     protected virtual void InitView(FrameworkUIBind uiBind){
     }
     protected virtual void InitListener(){}

     protected virtual void InitData()
     {
     }

     protected virtual void InitAction()
     {
     }
 }
}
