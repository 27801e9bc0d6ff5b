/*
 * Base for plugin MonoBehaviour views: Awake creates the presenter, binds child UI through a
 * FrameworkUIBind on this transform, then adds listeners and loads data, in that order.
 */
using NDPluginsKit.UISystem;
using UnityEngine;

namespace PublicResourcesPlugin.Scripts.View.Base{

  public class BaseView:MonoBehaviour{
      #region 生命周期

      protected virtual void Awake(){
          InitPresenter();
          InitView(new FrameworkUIBind(transform));
          InitListener();
          InitData();
      }
      #endregion

      protected virtual void InitPresenter(){ }
      protected virtual void InitView(FrameworkUIBind uiBind){}

      protected virtual void InitListener(){}
      protected virtual void InitData(){}
  }
}
