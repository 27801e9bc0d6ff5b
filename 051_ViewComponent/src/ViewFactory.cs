/*
 * Creates view objects from layout files and maps between ViewEnum values and the View and Model
 * class names. CreateView loads "<ViewEnum>.json" from ViewManager's view directory through
 * UIFramework, attaches the matching ViewBase component by reflection and calls OnCreate before
 * handing the view to the callback. The mapping relies on naming: an enum value X corresponds to
 * XView and XModel in the ViewComponent namespace.
 */
using System;
using System.IO;
using Common;
using UnityEngine;

namespace ViewComponent
{
    public static class ViewFactory
    {
        public static void CreateView(ViewEnum type, Action<ViewBase> callback)
        {              
            string jsonName = type.ToString() + ".json";
                UIFramework.UIFrameParam param = new UIFramework.UIFrameParam() {
                filePath = Path.Combine(ViewManager.Instance.viewItemsDir, jsonName),
                resAbDir = ViewManager.Instance.resABDir,
                resAbName = ViewManager.Instance.resABName
            };

            // Creation is asynchronous; if no UI object is found for the returned id, an error is
            // logged and the callback is never called.
            UIFramework.UIFactory.Instance.CreateUI(param, false, null, (int id) => {
                UIFramework.UIControlBaseComponent gobj =UIFramework.UIFactory.Instance.GetUIById(id);
                if (gobj != null)
                {
                    ViewBase view = AddViewControl(type, gobj.gameObject);
                    // OnCreate runs before the callback, so receivers get a view whose child
                    // references are already resolved.
                    view.OnCreate();
                    if (callback != null)
                        callback(view);
                }
                else
                {
                    Debug.LogError("ViewFactory :: CreateView :: Create failed with type :" + type);
                }
            });
        }

        public static ViewEnum GetViewEnum(ViewBase view)
        {
            ViewEnum viewType = ViewEnum.none;
            if (view != null)
            {
                string typeName = view.GetType().Name;
                if (typeName.EndsWith("View"))
                {
                    // Strips the suffix, so "RichPanelView" becomes "RichPanel", which is compared
                    // with each enum name; no match leaves ViewEnum.none.
                    string lostEnd = typeName.Substring(0, typeName.Length - "View".Length);
                    foreach (var enumValue in Enum.GetValues(typeof(ViewEnum)))
                    {
                        if (enumValue.ToString() == lostEnd)
                        {
                            viewType = (ViewEnum)enumValue;
                            break;
                        }
                    }
                }
            }
            return viewType;
        }

        public static ViewEnum GetViewEnum(ModelBase model)
        {
            ViewEnum viewType = ViewEnum.none;
            if (model != null)
            {
                string typeName = model.GetType().Name;
                if (typeName.EndsWith("Model"))
                {
                    // The same rule applies to models: "ScrollContainerModel" maps to the enum
                    // value named "ScrollContainer" if one exists, and types not ending in "Model"
                    // give none.
                    string lostEnd = typeName.Substring(0, typeName.Length - "Model".Length);
                    foreach (var enumValue in Enum.GetValues(typeof(ViewEnum)))
                    {
                        if (enumValue.ToString() == lostEnd)
                        {
                            viewType = (ViewEnum)enumValue;
                            break;
                        }
                    }
                }
            }
            return viewType;
        }

        public static ViewBase AddViewControl(ViewEnum type, GameObject target)
        {
            string viewName = string.Format("ViewComponent.{0}{1}", type.ToString(), "View");
            // Type.GetType looks up a namespace-qualified name without an assembly only in the
            // calling assembly and the core library, so view classes must live where this code can
            // find them.
            Type ctrlType = Type.GetType(viewName);
            return target.AddComponent(ctrlType) as ViewBase;
        }
    }
}
