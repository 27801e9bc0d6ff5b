/*
 * Marks a single filter item view and adds nothing to BaseView's hooks.
 */
using PublicResourcesPlugin.Scripts.Model;
using NDPluginsKit.UISystem;
using UnityEngine.UI;

namespace PublicResourcesPlugin.Scripts.View.Mobile.Filter{
  public class FilterItem:Base.BaseView{
  }
}
