/*
 * Root of a pop-up menu: it finds its Container child, hides itself when the container reports a
 * close, and makes the built-in resources ready for its rows. Show activates the menu and then
 * moves it to a local position. SetActive ignores requests once destruction has begun. The Canvas
 * property finds the canvas whose camera is used to place child menus on screen.
 */
using Autofac;
using Common;
using Common._3dpControl;
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace ContextMenuStrip
{
    /// <summary>
    /// 弹出菜单
    /// </summary>
    internal class ContextMenuStrip : Control
    {
        public ContextMenuContainer Container;

        private Canvas _canvas;

        protected override void OnAwake()
        {
            base.OnAwake();
            Container = this.transform.Find("Container").GetComponent<ContextMenuContainer>();
            // Any close reported by the container hides the whole menu.
            Container.OnClose = OnAfterItemClickHandler;

            // The flag inside EBuiltinResources makes repeated calls return early, so only the
            // first menu triggers the load.
            DependencyInjection.Container.Resolve<IEBuiltinResources>().Initialize();
        }

        public void Show(Vector2 localPosition)
        {
            SetActive(true);

            // Activates first, then positions the menu in its parent's local space.
            transform.localPosition = localPosition;
        }

        public void Hide()
        {
            SetActive(false);
        }

        /// <param name="active"></param>
        public void SetActive(bool active)
        {
            // Once OnDestroy has started, activation changes are skipped.
            if (_bDestroying) return;
            gameObject.SetActive(active);
        }

        private bool _bDestroying = false;
        [JsonIgnore]
        public bool IsDestroying
        {
            get => _bDestroying;
        }
        protected override void OnDestroy()
        {
            _bDestroying = true;
            base.OnDestroy();
        }
        public void Destroy()
        {
            // Calls UnityEngine.Object.Destroy on the menu's GameObject; the instance is flagged
            // as destroying when OnDestroy runs.
            Destroy(gameObject);
        }

        public void OnAfterItemClickHandler()
        {
            Hide();
        }

        /// <summary>
        /// 画布
        /// </summary>
        [JsonIgnore]
        public Canvas Canvas
        {
            get
            {
                // A canvas set through the setter is returned first. Otherwise the parents are
                // searched on every read, starting above this object, and the nearest Canvas is
                // returned.
                if (_canvas != null)
                {
                    return _canvas;
                }

                // 从父节点循环找
                Canvas canvas = null;
                Transform parent = transform.parent;
                while (true)
                {
                    if (parent == null)
                    {
                        break;
                    }

                    canvas = parent.GetComponent<Canvas>();
                    if (canvas != null)
                    {
                        break;
                    }
                    parent = parent.parent;
                }
                if (canvas == null)
                    throw new System.NotSupportedException("ContextMenuStrip must be mounted under canvas!");

                return canvas;
            }

            set
            {
                _canvas = value;
            }
        }
    }
}
