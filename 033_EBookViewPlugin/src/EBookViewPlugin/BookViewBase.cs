using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EBookViewPlugin
{
    /// <summary>
    /// What the one- and two-page views share: the root object under the book canvas's Content (the
    /// "BookCanvas" tag, as BookFactory and MatchModeControll look it up), the pages a strategy hands
    /// over (a texture is shown by a RawImage, a page object is moved into its face and given back to
    /// its own parent when the pages change), the page offsets, and the flip callbacks.
    /// </summary>
    public abstract class BookViewBase : IBookView
    {
        protected GameObject root;
        /// <summary>
        /// The pages last handed over, nulls (blank pages) included, in reading order.
        /// </summary>
        protected List<object> showData = new List<object>();

        Action<int> onBeforeFlip;
        Action<int> onAfterFlip;
        float offsetTop, offsetBottom, offsetLeft, offsetRight;
        /// <summary>
        /// Whether turns show the curl effect; pages here turn without drawing one.
        /// </summary>
        protected bool showTurnEffect = true;
        readonly List<KeyValuePair<Transform, Transform>> borrowedPages = new List<KeyValuePair<Transform, Transform>>();
        readonly List<RectTransform> contents = new List<RectTransform>();

        protected BookViewBase(string rootName)
        {
            root = new GameObject(rootName, typeof(RectTransform));
            GameObject canvas = GameObject.FindGameObjectWithTag("BookCanvas");
            if (canvas)
            {
                Transform content = canvas.transform.Find("Content");
                root.transform.SetParent(content ? content : canvas.transform, false);
            }
            RectTransform rect = root.GetComponent<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
            root.AddComponent<MatchModeControll>();
        }

        public abstract EBookViewType GetBookViewType();
        public abstract List<GameObject> GetCurViewRoot();
        public abstract List<GameObject> GetViewRoot(int changeNum);
        public abstract bool PrePaper();
        public abstract bool NextPaper();

        /// <summary>
        /// Builds the pages from showData and shows the one at showIndex.
        /// </summary>
        protected abstract void Show(int showIndex);

        public GameObject GetBookViwRoot()
        {
            return root;
        }

        public void SetShowData<T>(List<T> data, int showIndex)
        {
            GiveBackPages();
            contents.Clear();
            showData = new List<object>();
            if (data != null)
            {
                foreach (T page in data)
                {
                    showData.Add(page);
                }
            }
            Show(showIndex);
        }

        public void SetPageOffset(float top, float bottom, float left, float right)
        {
            offsetTop = top;
            offsetBottom = bottom;
            offsetLeft = left;
            offsetRight = right;
            foreach (RectTransform content in contents)
            {
                if (content)
                {
                    Stretch(content);
                }
            }
        }

        public void SetBookMatchMode(BookMatchMode bookMatchMode, float width, float height, Vector3 pos)
        {
            root.GetComponent<MatchModeControll>().ChangeMatchMode(bookMatchMode, width, height, pos);
        }

        public void ShowTurnEffect(bool isShow)
        {
            showTurnEffect = isShow;
        }

        public void RegisterBeforeFilpActon(Action<int> onBeforeFilp)
        {
            onBeforeFlip += onBeforeFilp;
        }

        public void RemoveBeforeFilpActon(Action<int> onBeforeFilp)
        {
            onBeforeFlip -= onBeforeFilp;
        }

        public void RegisterAfterFilpActon(Action<int> onAfterFilp)
        {
            onAfterFlip += onAfterFilp;
        }

        public void RemoveAfterFilpActon(Action<int> onAfterFilp)
        {
            onAfterFlip -= onAfterFilp;
        }

        public void Destroy()
        {
            GiveBackPages();
            if (root)
            {
                UnityEngine.Object.Destroy(root);
            }
            root = null;
        }

        protected void RaiseBeforeFlip(int changeNum)
        {
            // The delegate is read once, so a handler may remove itself while it runs.
            Action<int> handlers = onBeforeFlip;
            if (handlers != null)
            {
                handlers(changeNum);
            }
        }

        protected void RaiseAfterFlip(int changeNum)
        {
            Action<int> handlers = onAfterFlip;
            if (handlers != null)
            {
                handlers(changeNum);
            }
        }

        /// <summary>
        /// Whether showData holds a page (not a blank) at this index.
        /// </summary>
        protected bool HasPage(int index)
        {
            return index >= 0 && index < showData.Count && showData[index] != null;
        }

        /// <summary>
        /// The object showing one page, placed in parent and fitted to it within the page offsets: a
        /// RawImage for a texture, the page object itself, or an empty object for a blank page.
        /// </summary>
        protected RectTransform MakeContent(object page, Transform parent)
        {
            RectTransform content;
            GameObject pageObject = page as GameObject;
            if (pageObject)
            {
                borrowedPages.Add(new KeyValuePair<Transform, Transform>(pageObject.transform, pageObject.transform.parent));
                content = pageObject.GetComponent<RectTransform>();
                if (content == null)
                {
                    content = pageObject.AddComponent<RectTransform>();
                }
                pageObject.SetActive(true);
            }
            else
            {
                content = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
                Texture texture = page as Texture;
                if (texture)
                {
                    content.gameObject.AddComponent<RawImage>().texture = texture;
                }
            }
            if (parent)
            {
                content.SetParent(parent, false);
            }
            Stretch(content);
            contents.Add(content);
            return content;
        }

        protected void Stretch(RectTransform content)
        {
            content.anchorMin = Vector2.zero;
            content.anchorMax = Vector2.one;
            content.offsetMin = new Vector2(offsetLeft, offsetBottom);
            content.offsetMax = new Vector2(-offsetRight, -offsetTop);
            content.localScale = Vector3.one;
        }

        void GiveBackPages()
        {
            foreach (KeyValuePair<Transform, Transform> page in borrowedPages)
            {
                if (page.Key)
                {
                    page.Key.SetParent(page.Value, false);
                }
            }
            borrowedPages.Clear();
        }
    }
}
