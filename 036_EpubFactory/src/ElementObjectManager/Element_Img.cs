using EpubFactory.Scripts.ResLoader;
using UnityEngine;
using UnityEngine.UI;

namespace ElementObjectManager
{
    /// <summary>
    /// An image of a page (IMG): its source, from the book or by id or URL, loaded through
    /// ResLoader when the page shows; sized by its width and height attributes (else the
    /// picture's own size, else 300x300), at most the page's width.
    /// </summary>
    [ElementPrefab("EPubFactory/Element_Img")]
    public class Element_Img : ElementBase
    {
        [Element("src")]
        public string mSrc;
        [Element("width")]
        public string mWidth;
        [Element("height")]
        public string mHeight;

        protected virtual string GetSource()
        {
            return mSrc;
        }

        public override void Init()
        {
            base.Init();
            Resize(null);
        }

        public override float GetHeight()
        {
            return GetComponent<RectTransform>().sizeDelta.y;
        }

        public override void OnStart()
        {
            Image image = GetComponent<Image>();
            if (image == null || image.sprite != null)
            {
                return;
            }
            ResLoader.GetInstance().GetImage(GetSource(), texture =>
            {
                if (this != null && texture != null)
                {
                    image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    Resize(image.sprite);
                }
            });
        }

        private void Resize(Sprite sprite)
        {
            float w, h;
            if (!float.TryParse(mWidth, out w))
            {
                w = sprite != null ? sprite.rect.width : 300;
            }
            if (!float.TryParse(mHeight, out h))
            {
                h = sprite != null ? sprite.rect.height : 300;
            }
            if (w > mContainerWidth)
            {
                h = h * mContainerWidth / w;
                w = mContainerWidth;
            }
            GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);
        }
    }

    /// <summary>An SVG image (IMAGE) of a page: an Img whose source is its xlink:href.</summary>
    [ElementPrefab("EPubFactory/Element_Img")]
    public class Element_Image : Element_Img
    {
        [Element("xlink:href")]
        public string mHref;

        protected override string GetSource()
        {
            return string.IsNullOrEmpty(mHref) ? mSrc : mHref;
        }
    }
}
