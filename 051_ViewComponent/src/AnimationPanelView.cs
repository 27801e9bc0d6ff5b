/*
 * Controls a collapsible panel. A side button opens an item panel with a background overlay, and
 * the close button or a click on the background collapses it again; each change is reported
 * through the bound AnimationPanelModel's event. Child models given to SetChilds are turned into
 * pooled views through ViewManager, one after another, and parented under the panel's Content
 * container. OnCreate resolves the named children and must run before panel state or children are
 * touched.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Common;
using UniRx;
using UniRx.Triggers;
using System;

namespace ViewComponent
{
    public class AnimationPanelView : ViewBase
    {
        #region all ui
        Transform _animItemPanel;
        Button _sideButton;
        Transform _background;
        Button _btnClose;
        Transform _itemContainer;
        #endregion

        /// <summary>
        /// The models currently rendered; SetChilds replaces this list wholesale rather than
        /// copying it.
        /// </summary>
        private List<ModelBase> _childDatas = new List<ModelBase>();
        /// <summary>
        /// The views built from _childDatas, in list order; ClearChilds returns them to the
        /// ViewManager pool.
        /// </summary>
        private List<ViewBase> _childViews = new List<ViewBase>();

        public bool ISAnimItemPanelShow
        {
            get
            {
                // Reports the item panel's own active flag, so it can read true while a parent is
                // inactive.
                return _animItemPanel.gameObject.activeSelf;
            }
            set
            {
                ShowItemPanel(value);
            }
        }

        public override void SetChilds(List<ModelBase> childs)
        {
            base.SetChilds(childs);

            // Clearing runs before the new list is taken; the old list is not emptied, so the same
            // list instance may be passed in.
            ClearChilds();

            _childDatas = childs;
            RenderItems();
        }

        public override List<ModelBase> GetChilds()
        {
            return _childDatas;
        }

        public override void OnCreate()
        {
            base.OnCreate();
            _sideButton = UIUtility.FindComponent<Button>("SideButton", gameObject);
            if (_sideButton != null)
            {
                _sideButton.onClick.AddListener(OnSideButtonClick);
            }

            _animItemPanel = UIUtility.FindComponent<Transform>("ItemPanel", gameObject);
            _background = UIUtility.FindComponent<Transform>("Background", gameObject);

            EventTriggerListener.Get(_background.gameObject).onClick += OnBackgroundClick;

            _btnClose = UIUtility.FindComponent<Button>("CloseBtn", _animItemPanel.gameObject);
            _btnClose.onClick.AddListener(OnCloseBtnClick);
            _itemContainer = UIUtility.FindComponent<Transform>("Content", _animItemPanel.gameObject);
        }

        //修改SideButton状态
        public void ChangeSideButton(Transform verticalContainer)
        {
            // Moves the side button out of this view's hierarchy into the given container, which
            // is why SetActive below toggles it separately.
            SetAsVerticalItem(verticalContainer, _sideButton.transform);
        }

        public void SetAsVerticalItem(Transform verticalContainer, Transform child)
        {
            // A null container is ignored, so the child is never moved to the scene root.
            if (child != null && verticalContainer != null)
            {
                child.SetParent(verticalContainer);
            }
        }

        private void OnCloseBtnClick()
        {
            ShowItemPanel(false);
        }

        private void OnBackgroundClick(GameObject go)
        {
            ShowItemPanel(false);
        }

        private void OnSideButtonClick()
        {
            ShowItemPanel(true);
        }

        private void ShowItemPanel(bool bShow)
        {
            // The panel and background are shown together and the side button is shown opposite to
            // them, so only one of the opener or the open panel is visible.
            _animItemPanel.gameObject.SetActive(bShow);
            _sideButton.gameObject.SetActive(!bShow);
            _background.gameObject.SetActive(bShow);

            AnimationPanelModel curModel = model as AnimationPanelModel;
            if (curModel != null)
            {
                // The event is a delegate field that may be unset, so it is checked before it is
                // invoked.
                if (curModel.onAnimPanelActiveChangeEvent != null)
                {
                    curModel.onAnimPanelActiveChangeEvent(bShow);
                }
            }
        }

        private void ClearChilds()
        {
            for (int i = 0; i < _childViews.Count; ++i)
            {
                // Views go back to the pool through ViewManager.Dispose rather than being
                // destroyed.
                ViewManager.Instance.Dispose(_childViews[i]);
            }
            _childViews.Clear();
        }

        private void RenderItems(int index = 0)
        {
            // Each item is requested only after the previous one has been set up, so the children
            // end up in the container in list order even though creation is asynchronous. With two
            // models, item 0's callback starts item 1, whose callback calls RenderItems(2), which
            // stops.
            if(index < _childDatas.Count)
            {
                ViewManager.Instance.AutoSetUpView(_childDatas[index], (view) =>
                {
                    view.SetParent(_itemContainer, false);
                    _childViews.Add(view);
                    RenderItems(index + 1);
                });
            }
        }

        public override void SetActive(bool active)
        {
            base.SetActive(active);
            // After ChangeSideButton the side button may sit outside this object, so
            // base.SetActive alone would not hide it.
            if (_sideButton != null)
            {
                _sideButton.gameObject.SetActive(active);
            }
        }
    }
}
