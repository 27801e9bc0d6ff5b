/*
 * Hosts a single child view built from a Model, parenting it under this object and sizing its own
 * layout element to the child's reported height. Each Model assignment disposes the old child and
 * starts an asynchronous build. A version counter makes sure only the build from the latest
 * assignment is kept.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ViewComponent
{
    public class LiItemView : ViewBase
    {
        private LayoutElement _layoutElement;
        private ModelBase _model;
        private ViewBase _view;
        /// <summary>
        /// Incremented on every RenderItem call; each build callback compares its captured value to
        /// this one to tell whether it is still current.
        /// </summary>
        private int _renderVersion;

        /// <summary>
        /// 渲染的Model
        /// </summary>
        public ModelBase Model
        {
            get
            {
                return _model;
            }
            set
            {
                //先清除之前的视图
                ViewManager.Instance.Dispose(_view);
                _view = null;

                _model = value;
                RenderItem();
            }
        }

        /// <summary>
        /// 视图创建时候调用
        /// </summary>
        public override void OnCreate()
        {
            base.OnCreate();
            _layoutElement = gameObject.GetComponent<LayoutElement>();
        }

        /// <summary>
        /// 渲染控件
        /// </summary>
        private void RenderItem()
        {
            // The child is attached asynchronously; _view stays null until the
            // callback runs.
            int version = ++_renderVersion;
            ViewManager.Instance.AutoSetUpView(_model, delegate (ViewBase view)
            {
                // Example: Model is set to A (version 1) and then to B (version 2) before A's view
                // arrives. A's callback sees 1 != 2 and disposes its view, so B's view is the only
                // one attached.
                if (version != _renderVersion)
                {
                    ViewManager.Instance.Dispose(view);
                    return;
                }
                view.SetParent(this.transform, false);
                _view = view;
            });
        }

        protected override void OnChildViewSizeChanged(ViewBase childView, Vector2 size)
        {
            base.OnChildViewSizeChanged(childView, size);
            // Only the height is copied, so the list item grows or shrinks with the child while
            // its width is left to the layout.
            _layoutElement.minHeight = size.y;
        }
    }
}
