/*
 * A MonoBehaviour that links a UIControlBase data tree with a Unity GameObject hierarchy, in both
 * directions. Create loads JSON when no control exists yet. Refresh then rebuilds the child
 * objects from prefabs and refreshes each one recursively. Once every child has reported back,
 * Apply copies the data onto the RectTransform and layout components, and actions queued on the
 * root component run afterwards. Save works the other way: RefreshData walks componentSet depth
 * first, copying transform and layout state into the data, and the result is written as JSON.
 * Descendants share rootCompl, which owns the delayed-action queue and supplies the asset bundle
 * location.
 */
using System.IO;
using UnityEngine;
using System.Collections;
using ResourceComponent;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

namespace UIFramework
{
    /// <summary>
    /// A child only joins this component's tree through componentSet, which Refresh fills as
    /// children finish and RefreshData walks when saving.
    /// </summary>
    public class UIControlBaseComponent : MonoBehaviour
    {
        public List<UIControlBaseComponent> componentSet = new List<UIControlBaseComponent>();

        public UIControlBase UIControl = null;

        private Canvas _canvas;
        /// <summary>
        /// Looks the canvas up lazily and caches the first non-null result; GetComponentInParent
        /// also checks this object itself.
        /// </summary>
        public Canvas Canvas 
        { 
            get
            {
                if (_canvas == null)
                {
                    _canvas = GetComponentInParent<Canvas>();
                }
                return _canvas;
            }
        }

        public string controlName;

        public string controlPath;

        public string resAbDir;

        public string resAbName;

        /// <summary>
        /// Points to the top component of the tree. DelayApply queues on it and ApplyDelayAct
        /// drains it; Refresh passes it on to every child it creates.
        /// </summary>
        [NonSerialized]
        public UIControlBaseComponent rootCompl;

        [NonSerialized]
        public Queue<Action> delayActQueue;

        public UnityEngine.Object configFile;

        protected RectTransform _rectTrans;


        /// <summary>
        /// On the first read, an empty value is replaced in the field itself by
        /// UIHelper.UIABDefaultDir, so later reads and the children Refresh copies it to all see
        /// that default.
        /// </summary>
        public string ResAbDir 
        {
            get 
            {
                if (string.IsNullOrEmpty(resAbDir))
                {
                    resAbDir = UIHelper.UIABDefaultDir;
                }
                return resAbDir;
            }
        }

        /// <summary>
        /// Stores "uiframeres" into the field when it is empty, in the same way as ResAbDir.
        /// </summary>
        public string ResAbName
        {
            get
            {
                if (string.IsNullOrEmpty(resAbName))
                {
                    resAbName = "uiframeres";
                }
                return resAbName;
            }
        }


        /// <summary>
        /// The queue is created here, so DelayApply and ApplyDelayAct have no effect on this
        /// component as root until Awake has run.
        /// </summary>
        public void Awake()
        {
            RefreshComponent();

            delayActQueue = new Queue<Action>();
        }

        public void Create(string path, Action callback = null)
        {
            // Wraps the caller's callback so that actions queued on the root run first, after the
            // whole tree has been applied.
            Action paramCallback = () =>
            {
                ApplyDelayAct();

                if (callback != null)
                {
                    callback();
                }
            };

            // A set configFile overrides controlName with the asset's name, which Save then uses
            // as the file name.
            if (configFile != null)
            {
                controlName = configFile.name;
            }

            // When a control already exists, the path is ignored and the tree is rebuilt from the
            // data already in memory.
            if (UIControl == null)
            {
                UIControl = CreateControl();
                UIControl.ReadData(path, () => 
                {
                    Refresh(UIControl, paramCallback);
                });
            }
            else 
            {
                Refresh(UIControl, paramCallback);
            }


        }

        public void Save()
        {
            // RefreshData runs first so the saved data matches the current scene, not what was
            // last loaded.
            RefreshData();
            if (string.IsNullOrEmpty(controlPath))
            {
                // Fills in defaults only when empty. For example, an object named LoginPanel with
                // no controlName is saved as LoginPanel.json in the UIOutput folder under
                // streamingAssetsPath.
                controlPath = Path.Combine(Application.streamingAssetsPath, "UIOutput");
            }

            if (string.IsNullOrEmpty(controlName))
            {
                controlName = gameObject.name;
            }

            string name = controlName + ".json";

            UIControl.SaveData(controlPath, name);
        }

        /// <summary>
        /// Pivot and anchors are set before position and size because anchoredPosition, the offsets
        /// and sizeDelta are all measured against them. Offsets and sizeDelta overlap, so
        /// sizeDelta, assigned after them, decides the final size.
        /// </summary>
        protected virtual void Apply(UIControlBase ctrl, Action callback = null)
        {
            RefreshComponent();

            if (ctrl!=null)
            {
                gameObject.name = ctrl.Name;
                _rectTrans.pivot = ctrl.Pivot;
                _rectTrans.anchorMin = ctrl.AnchorMin;
                _rectTrans.anchorMax = ctrl.AnchorMax;
                _rectTrans.anchoredPosition = ctrl.AnchoredPosition;
                _rectTrans.offsetMin = ctrl.OffsetMin;
                _rectTrans.offsetMax = ctrl.OffsetMax;
                _rectTrans.sizeDelta = ctrl.SizeDelta;
                _rectTrans.localEulerAngles = ctrl.Rotation;
                _rectTrans.localScale = ctrl.Scale;

                gameObject.SetActive(ctrl.Active);
                // These calls are made for their effect of adding or updating components on this
                // object; the returned components are not used.
                ctrl.GetContentSizeFitter(gameObject);
                ctrl.GetLayoutElement(gameObject);
                ctrl.GetGridLayout(gameObject);
                ctrl.GetVerticalLayout(gameObject);
                ctrl.GetHorizontalLayout(gameObject);
                ctrl.GetToggleGroup(gameObject);
            }

            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Recursive: each child in componentSet refreshes its own data first, and only then is it
        /// linked under this control.
        /// </summary>
        protected virtual void RefreshData()
        {
            RefreshComponent();

            if (UIControl == null)
            {
                UIControl = CreateControl();
            }

            if (componentSet != null)
            {
                int ctrCompCount = componentSet.Count;
                for (int i = 0; i < ctrCompCount; i++)
                {
                    UIControlBaseComponent childCompl = componentSet[i];
                    childCompl.RefreshData();
                    // A child already listed under the same controlID is skipped, so saving twice
                    // does not add it twice. A new child goes into both the wrapper list and the
                    // data list so the two stay in step.
                    if (!IsUIControlChild(UIControl, childCompl.UIControl))
                    {
                        UIControl.children.Add(childCompl.UIControl);
                        UIControl.AddChildrenData(childCompl.UIControl);
                    }
                }
            }

            
            if (_rectTrans != null && UIControl != null) 
            {
                UIControl.AnchoredPosition = _rectTrans.anchoredPosition;
                UIControl.SizeDelta = _rectTrans.sizeDelta;
                UIControl.AnchorMin = _rectTrans.anchorMin;
                UIControl.AnchorMax = _rectTrans.anchorMax;
                UIControl.OffsetMin = _rectTrans.offsetMin;
                UIControl.OffsetMax = _rectTrans.offsetMax;
                UIControl.Pivot = _rectTrans.pivot;
                UIControl.Rotation = _rectTrans.localEulerAngles;
                UIControl.Scale = _rectTrans.localScale;
                UIControl.Name = gameObject.name;
                UIControl.SetType();
                UIControl.SetDataType();
                // The SetType and SetDataType calls record the class names that ReadData and
                // CreateChildren use on the next load.
                UIControl.SetPrefabName();
                UIControl.Active = gameObject.activeSelf;
                UIControl.SetContentSizeFitter(gameObject.GetComponent<ContentSizeFitter>());
                UIControl.SetLayoutElement(gameObject.GetComponent<LayoutElement>());
                UIControl.SetGridLayout(gameObject.GetComponent<GridLayoutGroup>());
                UIControl.SetVerticalLayout(gameObject.GetComponent<VerticalLayoutGroup>());
                UIControl.SetHorizontalLayout(gameObject.GetComponent<HorizontalLayoutGroup>());
                UIControl.SetToggleGroup(gameObject.GetComponent<ToggleGroup>());
            }
        }

        protected virtual void RefreshComponent() 
        {
            if (_rectTrans == null)
            {
                _rectTrans = gameObject.GetComponent<RectTransform>();
            }
        }

        /// <summary>
        /// Virtual factory method. The base version keys the control by this GameObject's instance
        /// ID and registers it with UIManager through the UIControlBase constructor.
        /// </summary>
        protected virtual UIControlBase CreateControl()
        {
            return new UIControlBase(gameObject.GetInstanceID());
        }

        /// <summary>
        /// Queues the action on the root so it runs only after the whole tree has been applied. It
        /// is silently dropped when there is no root or no queue.
        /// </summary>
        protected void DelayApply(Action delayAct) 
        {
            if (rootCompl != null && rootCompl.delayActQueue != null) 
            {
                rootCompl.delayActQueue.Enqueue(delayAct);
            }
        }

        protected void LoadAsset<T>(string assetName, Action<T, string> callback) where T : UnityEngine.Object
        {

            // An empty name still answers the callback, with a null asset and an explanation,
            // instead of returning without a reply.
            if (string.IsNullOrEmpty(assetName))
            {
                if (callback != null)
                {
                    string info = "AssetName is empty";
                    callback(null, info);
                }
                return;
            }


   
               // During play the lookup goes through ABManager.GetAssetFromAB. Outside play mode
               // the bundle is loaded and the asset is read from it directly, and the info becomes
               // "load ab failed" when no bundle comes back.
               if (Application.isPlaying)
               {

                   ABManager.Instance.GetAssetFromAB<T>(ResAbDir, ResAbName, assetName, callback);
               }
               else
               {
                   ABManager.Instance.LoadAB(ResAbDir, ResAbName, (ab, info) => 
                   {
                       T asset = default(T);
                       string retInfo = info;
                       if (ab != null)
                       {
                           asset = ab.GetAsset<T>(assetName);
                       }
                       else 
                       {
                           retInfo = "load ab failed";
                       }

                       if (callback != null)
                       {
                           callback(asset, retInfo);
                       }
                   });
               }

               
        }

        private void Refresh(UIControlBase ctrl, Action callback = null)
        {
            Action completedAct = () => 
            {
                UIControl = ctrl;

                Apply(ctrl, () => 
                {
                    if (callback != null)
                    {
                        callback();
                    }
                });
            };

            // Resets the id to this GameObject's instance ID, so IsUIControlChild compares
            // controls by scene object and not by the id they were loaded with.
            ctrl.controlID = gameObject.GetInstanceID();



            // Existing child objects are destroyed and componentSet is cleared before rebuilding,
            // so refreshing twice does not duplicate children.
            if (componentSet != null)
            {
                for (int i = 0; i < componentSet.Count; i++)
                {
                    if (componentSet[i] != null)
                    {
                        DestroyControl(componentSet[i]);
                    }
                }

                componentSet.Clear();

                if (ctrl.children == null)
                    return;


                int childCount = ctrl.GetChildrenCount();

                int completedIndex = 0;
                // With no children, Apply runs at once. Otherwise, each child that finishes its
                // own Refresh raises completedIndex, and the last one to finish runs completedAct.
                // For example, with 3 children the third completion triggers Apply, whatever order
                // they arrive in.
                if (childCount == 0)
                {
                    completedAct();
                }
                else
                {
                    for (int i = 0; i < childCount; i++)
                    {

                        // Copies i for the closures: a for-loop variable is shared across
                        // iterations, so without the copy every callback would see the final
                        // value.
                        int tempIndex = i;

                        string prefabName = ctrl.GetChildByIndex(tempIndex).GetPrefabName();

                        UIHelper.CreateControl(prefabName, (GameObject ctrlGObj) =>
                        {
                            if (ctrlGObj != null)
                            {
                                UIControlBaseComponent ctrlCompl = ctrlGObj.GetComponent<UIControlBaseComponent>();
                                ctrlCompl.rootCompl = this.rootCompl;
                                ctrlCompl.resAbDir = rootCompl.ResAbDir;
                                ctrlCompl.resAbName = rootCompl.ResAbName;

                                // Read before Refresh replaces ctrlCompl.UIControl, so it holds
                                // the control the prefab brought with it, if any.
                                UIControlBase childCtrl = ctrlCompl.UIControl;

                                if (ctrlCompl != null)
                                {
                                    ctrlCompl.Refresh(ctrl.GetChildByIndex(tempIndex), () =>
                                    {
                                        //如果包含自带的ui控件脚本
                                        if (childCtrl != null)
                                        {
                                            UIControl.children.Add(childCtrl);
                                        }

                                        if (!componentSet.Contains(ctrlCompl))
                                        {
                                            componentSet.Add(ctrlCompl);
                                        }

                                        if (++completedIndex == childCount)
                                        {
                                            completedAct();
                                        }
                                    });
                                }
                            }
                        }, this.transform);

                    }
                }



            }
        }

        /// <summary>
        /// A linear scan over parent.children that matches on controlID rather than on reference;
        /// it returns false when either argument is null.
        /// </summary>
        private bool IsUIControlChild(UIControlBase parent, UIControlBase child) 
        {
            bool value = false;

            if (parent != null && child != null)
            {
                for (int i = 0; i < parent.children.Count; i++)
                {
                    if (parent.children[i].controlID == child.controlID)
                    {
                        value = true;
                        break;
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Unregisters from UIManager, then uses DestroyImmediate so the object is gone right away,
        /// before Refresh creates the new children; this also works outside play mode.
        /// </summary>
        private void DestroyControl(UIControlBaseComponent ctrlCompl) 
        {
            if (ctrlCompl != null)
            {
                UIManager.Instance.RemoveControl(ctrlCompl.GetInstanceID());
                UnityEngine.Object.DestroyImmediate(ctrlCompl.gameObject);
            }
        }

        private void ApplyDelayAct() 
        {
            if (rootCompl != null && rootCompl.delayActQueue != null)
            {
                // The count is taken before the loop, so actions queued while the queue is
                // draining wait for the next call. For example, if two are queued and the first
                // queues a third, only the two run now.
                int dequequeCount = rootCompl.delayActQueue.Count;
                for (int i = 0; i<dequequeCount; i++)
                {
                    Action delayAct = rootCompl.delayActQueue.Dequeue();
                    if (delayAct != null)
                    {
                        delayAct();
                    }
                }
            }
        }
    }
}
