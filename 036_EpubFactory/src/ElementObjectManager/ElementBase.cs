/*
 * Base for a tree of page elements attached as Unity components: each holds its parent, children,
 * HTML attribute and style maps, and raw content text. Init runs RefreshStyle and then OnBackFlow,
 * which by default calls OnReDraw, so subclasses hook layout and drawing through those virtual
 * methods. GetContent returns the text with some markup stripped and common entities decoded,
 * unless filter is false.
 */
using UnityEngine;
using Object = System.Object;
using System.Collections.Generic;
using HtmlParserMgr;
using GarreLor;

namespace ElementObjectManager
{
    public abstract class ElementBase : MonoBehaviour
    {
        public ElementBase Parent { get; set; }
        public string Type { get; set; }
        public string strAnchor = string.Empty;

        public int textBeginIndex;


        public float mContainerWidth = 1080f;
        public float mContainerHeight = 960f;

        public List<ElementBase> mLstChildren = new List<ElementBase>();
        protected Dictionary<string, string> mDicAttribute = new Dictionary<string, string>();
        protected Dictionary<string, string> mDicStyle = new Dictionary<string, string>();
        private string strContent;
        private float mElementHeight;
        public string GUID { get; internal set; }

        /// <summary>
        /// Tagged with the attribute name "id"; this field's value is what GetId returns.
        /// </summary>
        [Element("id")]
        protected string mId;
        [Element("eventdata")]
        public string eventData = string.Empty;

        /// <summary>
        /// 设置Attribute标签
        /// </summary>
        public void SetAttribute(Dictionary<string, string> attributes)
        {
            // Keeps the caller's dictionary itself rather than a copy, so later changes by the
            // caller show here; SetStyle does the same.
            mDicAttribute = attributes;
        }

        public void SetStyle(Dictionary<string, string> styles)
        {
            mDicStyle = styles;
        }

        /// <summary>
        /// 获取id
        /// </summary>
        public string GetId()
        {
            return mId;
        }

        /// <summary>
        /// 设置内容
        /// </summary>
        public void SetContent(string content)
        {
            strContent = content;
        }

        /// <summary>
        /// 获取内容
        /// </summary>
        public string GetContent(bool filter = true)
        {
            string content = strContent;
            if (filter)
            {
                content = FilterContent(strContent);
            }
            return content;
        }

        public virtual void Init()
        {
            RefreshStyle();
            OnBackFlow();
        }

        public virtual void Refresh(float width, float height)
        {
            // Exact float comparison: only a changed size is stored, and the base version does not
            // redraw.
            if (mContainerWidth.Equals(width) && mContainerHeight.Equals(height))
            {
                return;
            }
            mContainerWidth = width;
            mContainerHeight = height;
        }

        #region elementprefab

        public virtual float GetHeight()
        {
            return mElementHeight;
        }

        /// <summary>
        /// 过滤标签
        /// </summary>
        private string FilterContent(string content)
        {
            // Null or empty content yields null, not an empty string.
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }
            // Without RegexOptions.Singleline the dot stops at a newline, so only anchors and divs
            // whose markup sits on one line are removed; the svg pattern uses [\s\S] to span lines
            // and also removes the whitespace around the block.
            content = System.Text.RegularExpressions.Regex.Replace(content, @"<a.*?>.*?</a>", "");
            //svg块
            content = System.Text.RegularExpressions.Regex.Replace(content, @"\s*<svg.*?>[\s\S]*?</svg>\s*", "");
            content = System.Text.RegularExpressions.Regex.Replace(content, @"<div.*?>.*?</div>\n", "");
            // Example: "a<br/>b&nbsp;c &lt;d&gt;" becomes "a\r\nb c <d>".
            if (content.Contains(@"<br/>"))
            {
                content = content.Replace(@"<br/>", "\r\n");
            }
            if (content.Contains(@"<br>"))
            {
                content = content.Replace(@"<br>", "\r\n");
            }
            if (content.Contains(@"&nbsp;"))
            {
                content = content.Replace(@"&nbsp;", " ");
            }
            // "&amp;" is decoded last, so "&amp;lt;" ends up as "&lt;" rather than "<".
            if (content.Contains(@"&lt;"))
            {
                content = content.Replace(@"&lt;", "<");
            }
            if (content.Contains(@"&gt;"))
            {
                content = content.Replace(@"&gt;", ">");
            }
            if (content.Contains(@"&amp;"))
            {
                content = content.Replace(@"&amp;", "&");
            }
            return content;
        }

        public virtual void RefreshStyle()
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnReDraw()
        {
        }

        /// <summary>
        /// Hook run by Init after RefreshStyle; by default it just redraws.
        /// </summary>
        public virtual void OnBackFlow()
        {
            OnReDraw();
        }

        /// <summary>
        /// Default is no hit with an empty info; subclasses return true and fill info when the
        /// point selects something.
        /// </summary>
        public virtual bool OnPointerClick(Vector2 mousePos, out EpubFactory.SelectedRectInfo info)
        {
            info = new EpubFactory.SelectedRectInfo();
            return false;
        }

        #endregion
    }
}
